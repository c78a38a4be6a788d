/*
 * Static entry and exit routines for the phone and social-media UI. Each routine changes the play
 * state, the "PhoneForum" input map and the matching panels together. OpenPhone enables the map,
 * sets the dialogue type and shows the phone panel. ExitPhone reverses the map and panel changes,
 * clears the phone contact and the ink wait flag, and can resume the story.
 */
using UnityEngine;
using Rewired;

/// <summary>generic util for entering and exiting UI sections</summary>
public class UIUtil : MonoBehaviour
{
    /// <summary>
    /// Selects which Rewired player the player property returns.
    /// </summary>
    public static int playerId;
    /// <summary>
    /// Returns null until Rewired's input system is ready, so any use must handle null.
    /// </summary>
    private static Player player
    {
        get
        {
            if (!ReInput.isReady)
                return null;
            return ReInput.players.GetPlayer(playerId);
        }
    }


    public static void ExitPhone(bool continueAfter = false)
    {
        Mgr_PlayState.EnterRegularPassage();
        //clear out forum on close
        InkMaster.ActiveInstance.phoneContact = null;
        Scr_InputMaster.Instance.DisableMap("PhoneForum", false);
        Mgr_Phone.PhoneSystem.FooterBar.gameObject.SetActive(false);
        Mgr_Phone.PhonePanel.SetActive(false);
        Mgr_Phone.PhoneSystem.disableFooterButtons = false;
        InkMaster.ActiveInstance.WaitingForPhoneClose = false;

        // Resumes the ink story only on request, and only after all phone state has been reset.
        if (continueAfter)
        {
            InkMaster.ActiveInstance.Continue(false);
        }
    }

    /// <summary>
    /// Unlike ExitPhone, it leaves the panels and the phone contact as they are.
    /// </summary>
    public static void ExitSocialMedia()
    {
        Mgr_PlayState.EnterRegularPassage();
        Scr_InputMaster.Instance.DisableMap("PhoneForum", false);

        InkMaster.ActiveInstance.WaitingForPhoneClose = false;

    }

    public static void ExitPhonePrompt()
    {
        Mgr_Phone.PhoneSystem.ShowPrompt(false);
    }
    public static void ExitSocialMediaPrompt()
    {
    }

    public static void OpenPhone()
    {
        Mgr_PlayState.EnterPhonePassage();
        Scr_InputMaster.Instance.EnableMap("PhoneForum", false);
        Mgr_PlayState.Instance.DialogueType = Mgr_PlayState.DialogueTypes.Phone;
        Mgr_Phone.PhoneSystem.FooterBar.gameObject.SetActive(false);
        Mgr_Phone.PhonePanel.SetActive(true);
        Mgr_Phone.PhoneSystem.SetPositionAndSize();
        Mgr_Phone.PhoneSystem.OpenConversationPanel();
    }

    public static void OpenSocialMedia()
    {
        Mgr_PlayState.EnterSMPassage();
        Scr_InputMaster.Instance.EnableMap("PhoneForum", false);
        Mgr_Phone.SocialMediaPanel.SetActive(true);
    }
}
