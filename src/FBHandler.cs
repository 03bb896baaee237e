/*
 * Wraps the Facebook Unity SDK for login and link sharing. Start finds the analytics model and
 * info dialog, then initialises the SDK or, if it is already initialised, logs an app activation.
 * LoginManual stores a callback that AuthCallback runs after a successful publish-permission
 * login, and SharePost stores a success callback that HandleResult runs only when the raw result
 * reports posted as true. Awake keeps a single instance across scene loads.
 */
using UnityEngine;
using Facebook.Unity;
using LitJson;

public class FBHandler : Singleton<FBHandler> {

    private GameObject          objInfo;
    private DialogInfo          dlgInfo;
    private ModelAnalytics      modelAnalytics;

    private System.Action funcAfterLogin;
    private System.Action funcPostSucces;

    /// <summary>
    /// Link and image that SharePost attaches to every share.
    /// </summary>
    private string linkStore    = "http://studio.example/games/just-bones/";
    private string shareImage   = "http://studio.example/wp-content/uploads/2016/07/just_bones_sn.png";

    public void DebugTrace(string message) {
    }

    void Start() {
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();

        objInfo = GameObject.Find("dlg_info");
        if (objInfo != null) {
            dlgInfo = objInfo.GetComponent<DialogInfo>();
        }
        FBStart();
    }  

    /// <summary>
    /// Survives scene loads; when another instance of this type already exists, the newcomer
    /// destroys its own game object.
    /// </summary>
    public void Awake () {
        DontDestroyOnLoad( this );
        if (FindObjectsOfType( GetType() ).Length > 1) {
            Destroy( gameObject );
        }
    } 

    public void LoginManual(System.Action func_after_login = null) {
        funcAfterLogin = func_after_login;
        CallFBLogin();
    }    

    public void FBStart() {
        if (!FB.IsInitialized) {
            FB.Init(this.InitCallback, this.OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback ()
    {
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
        else
        {
            DebugTrace("[FACEBOOK][InitCallback] not login");
        }
    }

    private void OnHideUnity (bool isGameShow)
    {
        DebugTrace("[OnHideUnity]");
    }

    void OnLoggedIn() {
        DebugTrace("[OnLoggedIn]");
    }

    void RefreshCallback(IAccessTokenRefreshResult result)
    {
        if (FB.IsLoggedIn) {
            DebugTrace(result.AccessToken.ExpirationTime.ToString());
        }
    }

    private void CallFBLogin() {
        DebugTrace("[CallFBLogin]");
        // Requests publish permissions with a null permission list; the outcome arrives in
        // AuthCallback.
        FB.LogInWithPublishPermissions(null, this.AuthCallback);
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, not by the result; on success it records the connection
    /// in analytics and runs the callback stored by LoginManual.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        DebugTrace("AuthCallback");
        if (FB.IsLoggedIn) {
            DebugTrace("AuthCallback Succes");
            modelAnalytics.SendConnectingSocialNetwork("fb");

            if (funcAfterLogin != null) {
                funcAfterLogin();
            }
        } else {
            DebugTrace("AuthCallback Fail");        
        }
    }

    public bool IsLogin() {
        return FB.IsLoggedIn;
    }

    public void LogOut() {
        FB.LogOut();
    }

    /// <summary>
    /// Only one success callback is kept, so a second share before the first result replaces it.
    /// </summary>
    public void SharePost( string title, string message, System.Action func_succes = null ) {
        funcPostSucces = func_succes;
        System.Uri uri_image = new System.Uri( shareImage );

        FB.ShareLink( new System.Uri( linkStore ),
                        title + " " + message,
                        string.Empty,
                        uri_image,
                        HandleResult);
    }

    /// <summary>
    /// Parses the raw JSON only when the result text mentions cancelled or posted; a cancelled
    /// share returns silently, and a posted one shows the info dialog, logs analytics and runs the
    /// stored callback.
    /// </summary>
    void HandleResult (IResult result) {
        if (result == null) {
            DebugTrace("[FB HandleResult] SHARE FAIL");
            return;
        }

        DebugTrace("[FB HandleResult] SHARE DONE " + result.ToString());
        
        // Check cancel from user
        if (result.ToString().Contains("cancelled")) {            
            var dict = LitJson.JsonMapper.ToObject(result.RawResult);

            bool cancelled = System.Convert.ToBoolean(dict["cancelled"].ToString());            
            if (cancelled) {
                return;
            }

        } else if (result.ToString().Contains("posted")){
            var dict = LitJson.JsonMapper.ToObject(result.RawResult);

            bool posted = System.Convert.ToBoolean(dict["posted"].ToString());            
            if (posted) {
                // Если поставил успешно
                objInfo = GameObject.Find("dlg_info");
                if (objInfo != null) {
                    dlgInfo = objInfo.GetComponent<DialogInfo>();
                }
                dlgInfo.Show("str_vkhandler_post");
                modelAnalytics.SendPostingSocialNetwork("fb","Share Level Complete");

                if (funcPostSucces != null) {
                    funcPostSucces();
                }

                return;
            }
        }
    }
}
