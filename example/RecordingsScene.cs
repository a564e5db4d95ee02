// The host's part: the recordings page's content in the menu, the recording button prefab and the chapters' recordings.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // A chapter's three recordings of two parts each (4 s and 6 s), named as their Recording pickups name them:
    // Recording<chapter>_<n>a, Recording<chapter>_<n>b.
    public static AudioClip[] RecordingClips(int chapter)
    {
        return Enumerable.Range(1, 3).SelectMany(n => new[] { Sound("Recording" + chapter + "_" + n + "a", 4f),
            Sound("Recording" + chapter + "_" + n + "b", 6f) }).ToArray();
    }

    // The prefabs CHAPTER1_Recordings ... CHAPTER5_Recordings (a ReplayDialogHolder with its clips) and a recording's button.
    static void RegisterRecordings()
    {
        for (int chapter = 1; chapter <= 5; chapter++)
        {
            string name = "CHAPTER" + chapter + "_Recordings";
            AudioClip[] clips = RecordingClips(chapter);
            Engine.RegisterPrefab(name, () =>
            {
                var holder = new GameObject(name, typeof(ReplayDialogHolder));
                holder.GetComponent<ReplayDialogHolder>().dialogsToPreLoad = clips;
                return holder;
            });
        }
        Engine.RegisterPrefab("Prefabs/GUI/RecordingSelector", () =>
        {
            var button = new GameObject("RecordingSelector", typeof(UIButton), typeof(UIForwardEvents), typeof(UIKeyNavigation));
            var selector = button.AddComponent<DialogSelectorController>();
            selector.titleLabel = Child(button, "Title", typeof(UILabel)).GetComponent<UILabel>();
            selector.contentLabel = Child(button, "Content", typeof(UILabel)).GetComponent<UILabel>();
            selector.m_locked = Child(button, "Locked", typeof(UISprite));
            selector.m_playIcon = Child(button, "PlayIcon", typeof(UISprite)).GetComponent<UISprite>();
            return button;
        });
    }

    // The page's tab content: the scrolled table that the recording buttons fill.
    static void RecordingsPage(RecordingsPageController page)
    {
        page.m_tabContentHolder = Child(page.gameObject, "Content", typeof(UIPanel));
        GameObject scroll = Child(page.m_tabContentHolder, "ScrollPanel", typeof(UIScrollView));
        page.m_recordingButtonsHolder = Child(scroll, "Buttons", typeof(UITable)).transform;
        page.scrollControl = Child(page.m_tabContentHolder, "ScrollControl", typeof(UIDragScrollView));
        page.scrollControl.GetComponent<UIDragScrollView>().scrollView = scroll.GetComponent<UIScrollView>();
        page.recordingSelectorPrefab = Resources.Load("Prefabs/GUI/RecordingSelector");
    }

    // A level's dialogs also hold its chapter's recordings, which its pickups play.
    static void AddRecordings(DialogHolder dialogs, int chapter)
    {
        dialogs.dialogsToPreLoad = dialogs.dialogsToPreLoad.Concat(RecordingClips(chapter)).ToArray();
    }
}
