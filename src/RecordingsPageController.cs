/*
 * Drives a chapter-tabbed page that lists recorded dialogs as selectable buttons. On enable it
 * resets the tab toggles, waits a frame, then picks the tab for the loaded scene index (clamped to
 * 1–5) and simulates a click on it. A tab switch fades the content out, and a coroutine then
 * rebuilds the buttons from a per-chapter resource prefab, repositions the table, fades back in
 * and sets focus. The zero-based currentTabIndex is shared by tab switching, left/right navigation
 * and the resource name used in InitializeButtons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class RecordingsPageController : MonoBehaviour {


	#region variables
	/// <summary>
	/// Values 1–5 match the clamped scene index cast in SwitchToCurrentLevel, and currentTabIndex+1
	/// cast back to this enum names the resource to load.
	/// </summary>
	public enum Tabs{
		NONE,
		CHAPTER1,
		CHAPTER2,
		CHAPTER3,
		CHAPTER4,
		CHAPTER5
	}

	public static RecordingsPageController Instance;
	public Transform m_recordingButtonsHolder;
	public ButtonController m_backButton;
	
	public GameObject m_tabContentHolder;
	public GameObject[] chaptersTabs;
	int currentTabIndex=0;

	public UnityEngine.Object recordingSelectorPrefab;

	private Tabs m_currentTab=Tabs.NONE;

	/// <summary>
	/// Kept so that a new tab switch can stop a show routine that is still running before it starts
	/// its own.
	/// </summary>
	private IEnumerator m_currentRoutine;

	private List<DialogSelectorController> m_currentDialogSelectors;

	List<AudioClip> dialogsToShow;
	public ReplayDialogHolder currentDisplayedDialogsHolder;
	public GameObject scrollControl;
	#endregion

	#region public functions
	/// <summary>
	/// Stops each selector that reports it is playing, then cancels replay mode even if none was
	/// playing.
	/// </summary>
	public void StopCurrentRecordings()
	{
		for(int i=0;i<m_currentDialogSelectors.Count;i++)
		{
			if(m_currentDialogSelectors[i].isPlaying)
			{
				m_currentDialogSelectors[i].StopDialog();
			}
		}
		InGameUIManager.Instance.CancelStopReplayMode();
	}
	#endregion
	#region unity functions
	void Awake()
	{
		Instance = this;

		m_currentDialogSelectors = new List<DialogSelectorController>();
	}
	void OnEnable()
	{
		int currentLevel = Application.loadedLevel;
		if(currentLevel ==0){
			currentLevel=1;
		}
		else if(currentLevel>5){
			currentLevel = 5;
		}

		// Resetting to NONE makes the next SwitchToTab always see a change, so content is rebuilt
		// even when the same chapter is shown again.
		m_currentTab=Tabs.NONE;
		for(int i=0;i<chaptersTabs.Length;i++)
		{
			if(i==0)
			{
				chaptersTabs[i].GetComponent<UIToggle>().Set(true);
			}
			else
			{
				chaptersTabs[i].GetComponent<UIToggle>().Set(false);
			}
		}
		UICamera.selectedObject=null;
		this.currentTabIndex = -1;
		StartCoroutine("SwitchToCurrentLevel");
	}
	IEnumerator SwitchToCurrentLevel()
	{
		// Defers the switch by one frame, so it runs after OnEnable has returned.
		yield return null;
		int currentLevel = Application.loadedLevel;
		if(currentLevel ==0){
			currentLevel=1;
		}
		else if(currentLevel>5){
			currentLevel = 5;
		}
		// Example: scene index 0 becomes 1, so CHAPTER1 and tab index 0; scene index 7 becomes 5,
		// so CHAPTER5 and tab index 4.
		SwitchToTab((Tabs)currentLevel);
		chaptersTabs[currentTabIndex].SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region navigation between pages
	public void SwitchToTab(Tabs _newTab)
	{
		if (m_currentTab != _newTab) {
			// The 0.21 s delay lets the rebuild start just after the 0.2 s fade-out ends; with no
			// content holder there is no fade and no delay.
			float delay=0f;
			if (m_tabContentHolder != null) {
				TweenAlpha.Begin(m_tabContentHolder, 0.2f, 0f);
				delay = 0.21f;
			}

			switch (_newTab) {
			case Tabs.CHAPTER1:
				currentTabIndex=0;
				break;
			case Tabs.CHAPTER2:
				currentTabIndex=1;
				break;
			case Tabs.CHAPTER3:
				currentTabIndex = 2;
				break;
			case Tabs.CHAPTER4:
				currentTabIndex = 3;
				break;
			case Tabs.CHAPTER5:
				currentTabIndex=4;
				break;
			// NONE leaves currentTabIndex unchanged.
			default:
				Debug.LogWarning("UNDEFINED TAB");
				break;
			}
			if(m_tabContentHolder!=null)
			{
				if (m_currentRoutine != null) {
					StopCoroutine (m_currentRoutine);
				}
				m_currentRoutine = ShowTabRoutine (_newTab,delay);
				StartCoroutine (m_currentRoutine);
			}
			m_currentTab = _newTab;
		}

	}

	IEnumerator ShowTabRoutine(Tabs _tabToShow,float delay=0f)
	{
		float waitTime = delay;
		// Counts down with NGUI's unscaled real time rather than scaled game time.
		while (waitTime > 0f) {
			waitTime-=RealTime.deltaTime;
			yield return null;
		}
		m_tabContentHolder.SetActive (true);

		scrollControl.GetComponent<UIDragScrollView>().scrollView.ResetPosition();

		InitializeButtons();

		
		// Destroy is deferred to the end of the frame, so waiting one frame keeps the old buttons
		// out of the table's reposition.
		yield return null;
		
		m_recordingButtonsHolder.GetComponent <UITable>().enabled=true;
		m_recordingButtonsHolder.GetComponent<UITable>().repositionNow=true;
		m_recordingButtonsHolder.GetComponent<UITable>().Reposition();
		scrollControl.GetComponent<UIDragScrollView>().scrollView.ResetPosition();

		if(currentTabIndex == 3) //bad way, but only needed for chapter4
		{
			scrollControl.GetComponent<UIDragScrollView>().scrollView.Scroll(-10);
		}

		// Starts fully transparent, and then fades in over 0.2 s after a 0.1 s delay.
		m_tabContentHolder.GetComponent<UIPanel>().alpha=0;
		UITweener alphaTweenAppear= TweenAlpha.Begin (m_tabContentHolder, 0.2f, 1f);
		alphaTweenAppear.delay=0.1f;

		UICamera.selectedObject = chaptersTabs[currentTabIndex];
		
		yield return null;
		
		// Child 0 is the first selector built for this tab.
		MenuController.HoverObject(m_recordingButtonsHolder.transform.GetChild(0).gameObject);
	}
	#endregion
	#region level select navigation
	/// <summary>
	/// Moves by simulating a click on the neighbouring tab; with 5 tabs and index 4, newTab 5
	/// exceeds 4, so it stays at 4 and nothing is clicked.
	/// </summary>
	public void MoveToRightTab()
	{
		int maxTabs = chaptersTabs.Length;
		int newTab = currentTabIndex+1;
		if(newTab>maxTabs-1){
			newTab = currentTabIndex;
		}

		if(currentTabIndex!=newTab){
			chaptersTabs[newTab].SendMessage("OnClick");
		}
	}
	public void MoveToLeftTab()
	{
		int minTabs = 0;
		int newTab = currentTabIndex-1;
		if(newTab<minTabs){
			newTab = currentTabIndex;
		}
		
		if(currentTabIndex!=newTab){
			chaptersTabs[newTab].SendMessage("OnClick");
		}
	}
	#endregion
	#region adjust values
	public void InitializeButtons()
	{
		
		if(currentDisplayedDialogsHolder!=null)
		{
			Destroy(currentDisplayedDialogsHolder.gameObject);
		}
		// Example: index 2 gives Tabs value 3, so the prefab loaded is "CHAPTER3_Recordings".
		currentDisplayedDialogsHolder = (Instantiate(Resources.Load(((Tabs)(currentTabIndex+1)).ToString()+"_Recordings")) as GameObject).GetComponent<ReplayDialogHolder>();

		string previousName = string.Empty;
		DialogSelectorController createdObj = null;
		int recordCounter = 1;

		m_currentDialogSelectors = new List<DialogSelectorController>();
		for(int i=0;i<m_recordingButtonsHolder.transform.childCount;i++)
		{
			Destroy(m_recordingButtonsHolder.transform.GetChild(i).gameObject);
		}
		for(int i=0;i<currentDisplayedDialogsHolder.dialogsToPreLoad.Length;i++)
		{
			string newName = currentDisplayedDialogsHolder.dialogsToPreLoad[i].name;
			// Groups consecutive clips: a new button starts when the name does not contain the
			// previous name minus its last character, e.g. "Intro2" after "Intro1" contains
			// "Intro" and joins the same button.
			if(previousName==string.Empty || !newName.Contains(previousName.Substring(0,previousName.Length-1)))
			{
				createdObj = NGUITools.AddChild (m_recordingButtonsHolder.gameObject,(recordingSelectorPrefab as GameObject)).GetComponent<DialogSelectorController>();
				createdObj.clips = new List<AudioClip>();
				createdObj.clips.Add(currentDisplayedDialogsHolder.dialogsToPreLoad[i]);
				createdObj.titleLabel.text = Localization.Get ("Recording") + " " + recordCounter;
				createdObj.contentLabel.text=Localization.Get(newName + "_Title");
				createdObj.name = recordCounter+"_Recording";
				createdObj.GetComponent<UIForwardEvents>().target = scrollControl;
				createdObj.GetComponent<DialogSelectorController>().CheckUnlock();

				recordCounter++;
			}
			else
			{
				createdObj.clips.Add(currentDisplayedDialogsHolder.dialogsToPreLoad[i]);
			}
			previousName = newName;
			// Only the first clip of a group registers its selector; each selector navigates down
			// to the back button, and the back button navigates up to the selector built at i==0.
			if(!m_currentDialogSelectors.Contains(createdObj)){
				createdObj.GetComponent<UIKeyNavigation>().onDown = m_backButton.gameObject;
				if(i==0){
					m_backButton.GetComponent<UIKeyNavigation>().onUp = createdObj.gameObject;
				}
				createdObj.CheckUnlock();
				m_currentDialogSelectors.Add(createdObj);
			}
		}
		
	}
	#endregion
	#region Pagestatus modifiers
	void DeactivatePage()
	{
		m_tabContentHolder.SetActive (false);
	}


	public GameObject GetDefaultButton()
	{
		// Expects at least one selector to have been built; an empty list throws here.
		return m_currentDialogSelectors[0].gameObject;
	}
	#endregion
}
