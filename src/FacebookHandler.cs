/*
 * Initializes the Facebook SDK and logs the user in with profile and friends read permissions,
 * then issues two Graph API requests whose callbacks fill userProfile and friends. Init, LogIn,
 * FBLogin and AuthCallback form a chain: initialization completes into LogIn, which either loads
 * data for an existing session or, when isForceLoginAfterInit is set, starts a login whose
 * callback loads it. The two requests complete independently and each sets its own flag, so
 * isReady turns true only after both have succeeded. The profile callback also passes the user id
 * to NetworkingBase.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;


public class FacebookHandler: Singleton<FacebookHandler>
{
    public FacebookUserInfo userProfile=new FacebookUserInfo();
    public List<FacebookUserInfo> friends=new List<FacebookUserInfo>();

    /// <summary>
    /// Cleared by InitData and set by the matching request callback; an error response leaves its
    /// flag false, so isReady stays false.
    /// </summary>
    private bool isFriendsReady;
    private bool isProfileReady;

    /// <summary>
    /// When true, an initialization that finds no session opens the login dialog; FBLogin forces it
    /// true before initializing, so the login it asked for still happens.
    /// </summary>
    public bool isForceLoginAfterInit=true;

    public bool isLogined
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public bool isReady
    {
        get
        {
            return isFriendsReady && isProfileReady;
        }
    }

    void Awake()
    {
        // Keeps the handler and its loaded data across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Init();
    }

    public void Init() 
    {
        // FB.Init calls LogIn once initialization completes; an already initialized SDK goes
        // straight to it.
        if (!FB.IsInitialized) 
            FB.Init(LogIn, OnHideUnity, null);
        else
            LogIn(); 
    }

    void LogIn()
    {
        if(FB.IsLoggedIn)
        {
            Debug.Log("FB.IsLoggedIn");
            InitData();
        }
        else
        {
            if(isForceLoginAfterInit)
                FBLogin();       
        }
    }

    public void FBLogin()
    {
        var perms = new List<string>(){"public_profile", "user_friends"};
        if (FB.IsInitialized)
        {
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
        else
        {
            isForceLoginAfterInit=true;
            Init();
        }
    }

    void OnHideUnity(bool isGameShown)
    {
    }

    void AuthCallback (ILoginResult result) {
        // Success is judged by FB.IsLoggedIn after the call, not by the fields of the result
        // object.
        if (FB.IsLoggedIn) {
            Debug.Log("FB LOGIN SUCCESS");
            InitData();
        } else {
            Debug.Log("FB LOGIN FAULT");
        }
    }

    void LogCallback(IResult response)
    {
        Debug.Log(response.RawResult);
    }

    public void InitData()
    {
        // Reset before the requests so isReady stays false until both fresh responses arrive.
        isFriendsReady=false;
        isProfileReady=false;

        FB.API ("/me?fields=id,first_name,last_name", HttpMethod.GET, InitProfileDataCallback);

        FB.API ("/me?fields=friends.fields(first_name,last_name,id)", HttpMethod.GET, InitFriendListresponse);
    }

    private void InitProfileDataCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error at getProfileData");
            return;
        }

        var userData = Util.DeserializeJSONProfile(result.RawResult);
        userProfile.id = userData["id"];
        userProfile.firstName = userData["first_name"];
        userProfile.lastName = userData["last_name"];
        isProfileReady=true;

        Singleton<NetworkingBase>.Instance.AttachFacebookIdToCurrentDevice(userProfile.id);
    }

    private void InitFriendListresponse(IGraphResult response) 
    {
        if (response.Error != null)
        {
            Debug.Log("Error at InitFriendList");
            return;
        }

        // A new list is built on each response, so calling InitData again replaces the friends
        // instead of appending to them.
        friends = new List<FacebookUserInfo> ();
        List<object> friendsJson = Util.DeserializeJSONFriends (response.RawResult);
        for (int i = 0; i < friendsJson.Count; i++)
        {
            Dictionary < string, object > entry = friendsJson [i] as Dictionary < string, object > ;
            FacebookUserInfo friend = new FacebookUserInfo();

            friend.id = System.Convert.ToString(entry["id"]);
            friend.firstName = System.Convert.ToString(entry["first_name"]);
            friend.lastName = System.Convert.ToString(entry["last_name"]);

            friends.Add (friend);
        }
        isFriendsReady=true;
    }
}

[System.Serializable]
public class FacebookUserInfo
{
    public string id;
    public string firstName;
    public string lastName;
}
