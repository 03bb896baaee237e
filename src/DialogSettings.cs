/*
 * Runs the settings dialog. It writes the sound, music and replica toggles to the settings model,
 * chooses which social login buttons are visible, and opens support, an external store page or an
 * info message. Start looks up its collaborators by object name, fills the toggles from saved
 * values and sets up the social buttons before hiding the content. Show registers with the queue
 * controller and sets the animator's "show" flag. Hide clears that flag and leaves the queue, and
 * HideEnd deactivates the content.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSettings : MonoBehaviour
{
    public GameObject btnVKAuth;
    public GameObject btnFBAuth;
    public GameObject txtLogout;

    GameObject objActive;
    Animator mainAnimator;
    bool isShown;
    ModelSettings modelSettings;
    DialogSupport dlgSupport;
    ModelConnection modelConnection;
    DialogInfo dlgInfo;

    VKHandler vkHandler;
    FBHandler fbHandler;
    QueueController queueController;
    AudioSource soundFx;

    void Start()
    {
        mainAnimator = gameObject.GetComponent<Animator>();
        modelSettings = GameObject.Find("model_settings").GetComponent<ModelSettings>();
        dlgSupport = GameObject.Find("dlg_support").GetComponent<DialogSupport>();
        dlgInfo = GameObject.Find("dlg_info").GetComponent<DialogInfo>();
        modelConnection = GameObject.Find("model_connection").GetComponent<ModelConnection>();

        vkHandler = GameObject.Find("model_vk").GetComponent<VKHandler>();
        fbHandler = GameObject.Find("model_fb").GetComponent<FBHandler>();
        queueController = GameObject.Find("obj_queue_controller").GetComponent<QueueController>();
        soundFx = GameObject.Find("aud_fx").GetComponent<AudioSource>();

        // GameObject.Find only returns active objects, so the toggles and objActive are looked up
        // before Activate(false) hides the content.
        UpdateToggle("sound");
        UpdateToggle("musik");
        UpdateToggle("replica");
        UpdateStateSocial();

        gameObject.GetComponent<RectTransform>().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 0);
        objActive = GameObject.Find(gameObject.name + "_active");

        Activate(false);
    }

    /// <summary>
    /// A logged-in vkHandler takes priority over fbHandler. With neither logged in, both buttons
    /// are shown.
    /// </summary>
    public void UpdateStateSocial()
    {
        if (vkHandler.IsLoggedIn())
        {
            ShowVKSocial();
        }
        else if (fbHandler.IsLogin())
        {
            ShowFBSocial();
        }
        else
        {
            ShowAllSocial();
        }
    }

    public void Show()
    {
        if (!isShown)
        {
            Activate(true);
            queueController.AddDialog(gameObject, (() => Hide()));

            mainAnimator.SetBool("show", true);
        }
    }

    public void Hide()
    {
        mainAnimator.SetBool("show", false);
        queueController.RemoveCurrentDialog();
    }

    public void HideEnd()
    {
        Activate(false);
    }

    public void ChangeToggle(string category)
    {
        // Reads the toggle's state from the scene by its name pattern. Turning sound on also plays
        // the effect source once.
        var isOn = GameObject.Find("chk_settings_toggle_" + category).GetComponent<Toggle>().isOn;
        modelSettings.Change(category, isOn);
        if(category == "sound" && isOn)
        {
            soundFx.Play();
        }
    }

    public void UpdateToggle(string category)
    {
        var isOn = modelSettings.IsOn(category);
        var objTgl = GameObject.Find("chk_settings_toggle_" + category);
        // A category whose toggle is not found is skipped.
        if (objTgl != null)
        {
            objTgl.GetComponent<Toggle>().isOn = isOn;
        }
    }

    /// <summary>
    /// Hides both buttons, then shows the given one centred at x=0. txtLogout is visible for any
    /// button except btnVKAuth.
    /// </summary>
    public void ShowOneSocial(GameObject btnSocial)
    {
        btnVKAuth.SetActive(false);
        btnFBAuth.SetActive(false);
        btnSocial.SetActive(true);

        if (btnSocial == btnVKAuth)
        {
            txtLogout.SetActive(false);
        }
        else
        {
            txtLogout.SetActive(true);
        }
        btnSocial.transform.localPosition = new Vector2(0, btnSocial.transform.localPosition.y);
    }

    public void ShowVKSocial()
    {
        ShowOneSocial(btnVKAuth);
    }

    public void ShowFBSocial()
    {
        ShowOneSocial(btnFBAuth);
    }

    public void ShowAllSocial()
    {
        // Places both buttons symmetrically at x=-80 and x=80, keeping their heights.
        float btnDelta = 80f;

        btnVKAuth.SetActive(true);
        btnFBAuth.SetActive(true);
        txtLogout.SetActive(false);

        btnVKAuth.transform.localPosition = new Vector2(-btnDelta, btnVKAuth.transform.localPosition.y);
        btnFBAuth.transform.localPosition = new Vector2(btnDelta, btnFBAuth.transform.localPosition.y);
    }

    public void SupportShow()
    {
        dlgSupport.Show();
    }

    /// <summary>
    /// Acts as a toggle. When fbHandler is logged in it logs out and shows both buttons. Otherwise
    /// it starts a manual login whose callback shows only the FB button. Without network, an info
    /// message is shown instead.
    /// </summary>
    public void FBAuthShow()
    {
        if (modelConnection.IsNetworkAvailable())
        {
            if (fbHandler.IsLogin())
            {
                fbHandler.LogOut();
                ShowAllSocial();
            }
            else
            {
                fbHandler.LoginManual(() => ShowFBSocial());
            }
        }
        else
        {
            dlgInfo.Show("str_info_internet_disconnect", false);
        }
    }

    /// <summary>
    /// Opens the store page only when the network is available.
    /// </summary>
    public void SteamShow()
    {
        if (modelConnection.IsNetworkAvailable())
        {
            Application.OpenURL("http://store.steampowered.com/app/470030");
        }
        else
        {
            dlgInfo.Show("str_info_internet_disconnect", false);
        }
    }

    void Activate(bool active)
    {
        objActive.SetActive(active);
        isShown = active;
    }
}
