// Stand-in for UnityEngine.Light and LensFlare (Unity 5 engine, absent here): nothing is lit; they hold their values.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public sealed class LensFlare : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float brightness { get; set; } = 1f;
    }
}
