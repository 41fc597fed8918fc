/*
 * Share buttons. Each one plays the button sound and asks the platform, through
 * Application.OpenURL, to open a messaging or mail app with the game's invite text taken from the
 * DesignData settings.
 */
using UnityEngine;

public class InvitePopup : MenuPopup
{
    public void OnFacebookButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        // Messenger shares the configured link rather than the message text.
        Application.OpenURL("fb-messenger://share/?link=" + DesignData.Instance.Settings.facebookMessengerLink);
    }

    public void OnEmailButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        // The mail link has no recipient; the subject is the game name and the body is the
        // check-out message.
        Application.OpenURL("mailto:?subject=" + DesignData.Instance.Settings.gameName + "&body="+ DesignData.Instance.Settings.checkOutGameMessage);
    }

    public void OnSMSBUtton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        string uri = string.Empty;

        // The SMS link has no recipient, only a body.
        uri = "sms:?&body=" + DesignData.Instance.Settings.checkOutGameMessage;

        Application.OpenURL(uri);
    }

    public void OnWhatsAppButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Application.OpenURL("whatsapp://send?text=" + DesignData.Instance.Settings.checkOutGameMessage);
    }

    public void OnViberButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Application.OpenURL("viber://forward?text=" + DesignData.Instance.Settings.checkOutGameMessage);
    }

    public void OnTelegramButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Application.OpenURL("tg://msg?text=" + DesignData.Instance.Settings.checkOutGameMessage);
    }

}
