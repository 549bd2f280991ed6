/*
 * Shows the settings panel as a single instance. Create returns the stored SettingView if one is
 * set; otherwise it instantiates the prefab under UI Root and stores its component. Awake copies
 * the current volume and notification preferences into the sliders and toggles, then subscribes
 * change handlers. Each handler writes the control's value straight back to App or Preferences,
 * and each toggle also plays a check or erase sound on click depending on its value.
 */
using UnityEngine;

public class SettingView : MonoBehaviour
{

    public UISlider MusicScrollBar;

    public UISlider SoundScrollBar;

    public UIToggle APToggle;

    public UIToggle ExploreToggle;

    public UIToggle BattleToggle;

    private IView view;

    private static SettingView Instance;


    public static SettingView Create()
    {

        // Later calls return the stored panel without loading the prefab again.
        if (Instance == null)
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot == null)
            {
                Util.LogError(uiRoot + " not found.");
                return null;
            }

            Object obj = Resources.Load("UI/Menu/SettingView");
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Util.LogError("could not load SettingView prefab");
                return null;
            }

            GameObject child = NGUITools.AddChild(uiRoot, go);
            if (child == null)
            {
                Util.LogError("could not instantiate SettingView");
                return null;
            }

            // Instance is set only after every load step succeeds; on any failure null is
            // returned, and the next call tries again.
            Instance = child.GetComponent<SettingView>();

         
            
        }

        return Instance;
    }


    void Awake()
    {
        
        view = new View(gameObject, GlobalString.Text_Setting, null, null);

        // Values are set before the onChange handlers are added, so this first copy is not passed
        // to those handlers.
        MusicScrollBar.value = App.bgmVolume;
        SoundScrollBar.value = App.soundVolume;

        EventDelegate.Add(MusicScrollBar.onChange, OnMusicScrollBarChange);

        EventDelegate.Add(SoundScrollBar.onChange, OnSoundScrollBarChange);

        APToggle.value = Preferences.isNotificationApOn;
        ExploreToggle.value = Preferences.isNotificationEpOn;

        EventDelegate.Add(APToggle.onChange, OnAPToggleChange);

        EventDelegate.Add(ExploreToggle.onChange, OnExploreToggleChange);

        EventDelegate.Add(BattleToggle.onChange, OnBattleToggleChange);

        // Each click handler reads its toggle's value to choose the sound: the check sound when
        // on, the erase sound when off.
        UIEventListener.Get(APToggle.gameObject).onClick = (isDown) =>
                                                  {
                                                      if (APToggle.value)
                                                      {
                                                          App.playSound(AudioBox.instance.Check01Sound);
                                                      } 
                                                      
                                                      else
                                                      {
                                                          App.playSound(AudioBox.instance.Erase01Sound); 
                                                      }
                                                  };
        UIEventListener.Get(ExploreToggle.gameObject).onClick = (isDown) =>
                                                  {
                                                      if (ExploreToggle.value)
                                                      { 
                                                          App.playSound(AudioBox.instance.Check01Sound);
                                                          }
                                    
                                                      else
                                                      {
                                                          App.playSound(AudioBox.instance.Erase01Sound); 
                                                      }
                                                  };
        UIEventListener.Get(BattleToggle.gameObject).onClick = (isDown) =>
                                                  {
                                                      if (BattleToggle.value)
                                                      {
                                                          App.playSound(AudioBox.instance.Check01Sound);
                                                          }
                                                        else
                                                      {
                                                          App.playSound(AudioBox.instance.Erase01Sound); 
                                                      }
                                                  };
    }

    void Start()
    {
               
    }

    void OnMusicScrollBarChange()
    {
        // Writes through on every slider change, using the slider's value in the range 0 to 1.
        App.bgmVolume = MusicScrollBar.value;
    }

    void OnSoundScrollBarChange()
    {
        App.soundVolume = SoundScrollBar.value;
    }

    void OnAPToggleChange()
    {
        // The AP notification preference follows the toggle at once, with no separate save step
        // here.
        Preferences.isNotificationApOn = APToggle.value;
    }

   

    void OnExploreToggleChange()
    {
        // The explore notification preference is updated the same way, on every change of its
        // toggle.
        Preferences.isNotificationEpOn = ExploreToggle.value;
    }

    void OnBattleToggleChange()
    {
    }
}
