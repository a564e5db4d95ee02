/// <summary>
/// Two capture kinds: Thumbnail has value 0 and FullSizePhoto has value 1.
/// </summary>
public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}
