using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class AdmobManager : MonoBehaviour
{
    public BannerView bannerView;
    private InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

    public bool rewarded;
    public bool rbvShow = true;
    public void Start()
    {
        string appId = "ca-app-pub-0000000000000000~0000000000";
        MobileAds.Initialize(appId);

        RequestBanner();
        Invoke("LoadAdmob", 3.5f);
    }

    private void LoadAdmob()
    {
        RequestRewardBasedVideo();
        RequestInterstitial();
    }

    private void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= RewardBasedVideo_OnAdClosed;
    }

    private void NoclipStatus()
    {
        GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().noclip = false;
    }

    private void RequestRewardBasedVideo()
    {
        VungleRewardedVideoMediationExtras extras = new VungleRewardedVideoMediationExtras();

        string adUnitId = "ca-app-pub-0000000000000000/0000000001";
        extras.SetAllPlacements(new[] { "REWARDED_PLACEMENT_ID" });

        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
        rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;

        AdRequest request = new AdRequest.Builder()
            .AddMediationExtras(extras)
            .Build();

        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    private void RequestInterstitial()
    {
        VungleInterstitialMediationExtras extras = new VungleInterstitialMediationExtras();

        string adUnitId = "ca-app-pub-0000000000000000/0000000002";
        extras.SetAllPlacements(new[] { "INTERSTITIAL_PLACEMENT_ID" });

        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdClosed += Interstitial_OnAdClosed;

        AdRequest request = new AdRequest.Builder()
            .AddMediationExtras(extras)
            .Build();

        interstitial.LoadAd(request);
    }
    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000003";
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        Time.timeScale = 1;
        rewarded = true;
        bannerView.Hide();
        GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().noclip = true;
    }
    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        if (rewarded)
        {
            GameObject.FindGameObjectWithTag("Ads Button").GetComponent<ButtonEvents>().rewardCount--;
            GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().deadMenu.SetActive(false);
            GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().fuel = 100;
            GameObject.FindWithTag("Game Over IMG").GetComponent<Image>().enabled = false;

            string path = string.Empty;

            #if (UNITY_ANDROID)
            {
                if (Application.platform != RuntimePlatform.Android)
                    path = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
                else
                    path = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";
            }
            #endif

            IDbConnection dbConnection = new SqliteConnection("URI=file:" + path);
            dbConnection.Open();

            IDbCommand dbCommand = dbConnection.CreateCommand();
            dbCommand.CommandText = "SELECT * FROM gameSettings";
            IDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                if (dataReader.GetValue(7).ToString() == "1")
                {
                    GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute = false;
                    GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute = false;
                }
                else
                {
                    GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute = true;
                    GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute = true;
                }

                if (dataReader.GetValue(6).ToString() == "1")
                {
                    GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = false;
                }
                else
                {
                    GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = true;
                }
                
                GameObject.FindGameObjectWithTag("PlaneSound").GetComponent<AudioSource>().volume = 0.05f;

                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().speed = 4 + GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().level;
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Animator>().enabled = true;

                GameObject.FindGameObjectWithTag("Plane").GetComponent<Rigidbody2D>().gravityScale = 0;
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().transform.rotation = new Quaternion(0f, 0f, 0f, GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().transform.rotation.w);
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().transform.position = new Vector3(GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().transform.position.x, 0, GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().transform.position.z);
            }
            dataReader.Close();
            dbConnection.Close();
            dbConnection.Dispose();
            dataReader.Dispose();
            dbCommand.Dispose();
        }

        RequestRewardBasedVideo();
        rbvShow = true;
        rewarded = false;
    }
    private void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        interstitial.Destroy();
        RequestInterstitial(); 
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void ShowReward()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }
}
