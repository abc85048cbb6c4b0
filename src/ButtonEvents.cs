using UnityEngine;
using UnityEngine.SceneManagement;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine.UI;
public class ButtonEvents : MonoBehaviour
{
    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite musicPlay;
    public Sprite musicStop;

    public GameObject soundButton;
    public GameObject musicButton;

    public bool ads;

    public int rewardCount = 3;

    void Start()
    {
        
    }

    void Update()
    {
        if(ads)
        {
            GameObject.FindGameObjectWithTag("Ads Count").GetComponent<Text>().text = rewardCount.ToString() + "/3";
            if(rewardCount == 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SoundButtonClick()
    {
        if (Time.timeScale != 0)
        {
            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute = !GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute;
            GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute = !GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute;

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
            if (GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute)
            {
                GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOff;
                dbCommand.CommandText = "UPDATE gameSettings SET Sound = 0 WHERE ID = 1";
            }
            else
            {
                GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOn;
                dbCommand.CommandText = "UPDATE gameSettings SET Sound = 1 WHERE ID = 1";
            }
            dbCommand.ExecuteNonQuery();
            dbConnection.Close();
            dbConnection.Dispose();
            dbCommand.Dispose();
        }
    }

    public void PlaneMovementButtonClick()
    {
        if(GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin >= int.Parse(GameObject.FindWithTag("PM Price").GetComponent<Text>().text))
        {
            string path = string.Empty;

            #if (UNITY_ANDROID)
            {
                if (Application.platform != RuntimePlatform.Android)
                    path = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
                else
                    path = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";
            }
            #endif

            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin -= int.Parse(GameObject.FindWithTag("PM Price").GetComponent<Text>().text);

            IDbConnection dbConnection = new SqliteConnection("URI=file:" + path);
            dbConnection.Open();

            IDbCommand dbCommand = dbConnection.CreateCommand();
            dbCommand.CommandText = "UPDATE gameSettings SET PlaneMovement = " + (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeMovement + 1) + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = "UPDATE gameSettings SET Coin = " + GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();

            dbCommand.CommandText = "SELECT * FROM gameSettings";
            IDataReader dataReader = dbCommand.ExecuteReader();

            while (dataReader.Read())
            {
                GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin = int.Parse(dataReader.GetValue(2).ToString());
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeMovement = float.Parse(dataReader.GetValue(4).ToString());
                GameObject.FindWithTag("PMLevel").GetComponent<Text>().text = dataReader.GetValue(4).ToString() + "/5";
                if (dataReader.GetValue(4).ToString() == "0")
                {
                    GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "500";
                }
                else if (dataReader.GetValue(4).ToString() == "1")
                {
                    GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "1000";

                }
                else if (dataReader.GetValue(4).ToString() == "2")
                {
                    GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "2000";
                }
                else if (dataReader.GetValue(4).ToString() == "3")
                {
                    GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "4000";
                }
                else if (dataReader.GetValue(4).ToString() == "4")
                {
                    GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "8000";
                }
                else if (dataReader.GetValue(4).ToString() == "5")
                {
                    GameObject.FindGameObjectWithTag("Plane Movement").SetActive(false);
                }
                if (dataReader.GetValue(3).ToString() == "5" && dataReader.GetValue(4).ToString() == "5" && dataReader.GetValue(5).ToString() == "5")
                {
                    GameObject.FindWithTag("Header").SetActive(false);
                }
            }
            dataReader.Close();
            dbConnection.Close();
            dbConnection.Dispose();
            dbCommand.Dispose();
            dataReader.Dispose();
        }
        else
        {
            Debug.Log("Yetersiz Folly Para");
        }
    }

    public void PlaneFuelReducationRateButtonClick() 
    {
        if(GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin >= int.Parse(GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text))
        {
            string path = string.Empty;

            #if (UNITY_ANDROID)
            {
                if (Application.platform != RuntimePlatform.Android)
                    path = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
                else
                    path = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";
            }
            #endif

            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin -= int.Parse(GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text);

            IDbConnection dbConnection = new SqliteConnection("URI=file:" + path);
            dbConnection.Open();

            IDbCommand dbCommand = dbConnection.CreateCommand();
            dbCommand.CommandText = "UPDATE gameSettings SET PlaneFuelReducationRate = " + (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeFuelReducationRate + 1) + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = "UPDATE gameSettings SET Coin = " + GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();

            dbCommand.CommandText = "SELECT * FROM gameSettings";
            IDataReader dataReader = dbCommand.ExecuteReader();

            while (dataReader.Read())
            {
                GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin = int.Parse(dataReader.GetValue(2).ToString());
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeFuelReducationRate = float.Parse(dataReader.GetValue(5).ToString());
                GameObject.FindWithTag("PFRRLevel").GetComponent<Text>().text = dataReader.GetValue(5).ToString() + "/5";
                if (dataReader.GetValue(5).ToString() == "0")
                {
                    GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "500";
                }
                else if (dataReader.GetValue(5).ToString() == "1")
                {
                    GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "1000";

                }
                else if (dataReader.GetValue(5).ToString() == "2")
                {
                    GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "2000";
                }
                else if (dataReader.GetValue(5).ToString() == "3")
                {
                    GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "4000";
                }
                else if (dataReader.GetValue(5).ToString() == "4")
                {
                    GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "8000";
                }
                else if (dataReader.GetValue(5).ToString() == "5")
                {
                    GameObject.FindGameObjectWithTag("Plane Fuel Reducation Rate").SetActive(false);
                }
                if (dataReader.GetValue(3).ToString() == "5" && dataReader.GetValue(4).ToString() == "5" && dataReader.GetValue(5).ToString() == "5")
                {
                    GameObject.FindWithTag("Header").SetActive(false);
                }
            }
            dataReader.Close();
            dbConnection.Close();
            dbConnection.Dispose();
            dbCommand.Dispose();
            dataReader.Dispose();
        }
        else
        {
            Debug.Log("Yetersiz Folly Para");
        }
    }

    public void PlaneSizeButtonClick()
    {
        if (GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin >= int.Parse(GameObject.FindWithTag("PS Price").GetComponent<Text>().text))
        {
            string path = string.Empty;

            #if (UNITY_ANDROID)
            {
                if (Application.platform != RuntimePlatform.Android)
                    path = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
                else
                    path = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";
            }
            #endif

            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin -= int.Parse(GameObject.FindWithTag("PS Price").GetComponent<Text>().text);

            IDbConnection dbConnection = new SqliteConnection("URI=file:" + path);
            dbConnection.Open();

            IDbCommand dbCommand = dbConnection.CreateCommand();
            dbCommand.CommandText = "UPDATE gameSettings SET PlaneSizeLevel = " + (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel + 1) + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = "UPDATE gameSettings SET Coin = " + GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin + " WHERE ID = 1";
            dbCommand.ExecuteNonQuery();

            dbCommand.CommandText = "SELECT * FROM gameSettings";
            IDataReader dataReader = dbCommand.ExecuteReader();

            while (dataReader.Read())
            {
                GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin = int.Parse(dataReader.GetValue(2).ToString());
                GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel = float.Parse(dataReader.GetValue(3).ToString());
                GameObject.FindWithTag("PSLevel").GetComponent<Text>().text = dataReader.GetValue(3).ToString() + "/5";
                if (dataReader.GetValue(3).ToString() == "0")
                {
                    GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "500";
                }
                else if (dataReader.GetValue(3).ToString() == "1")
                {
                    GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "1000";

                }
                else if (dataReader.GetValue(3).ToString() == "2")
                {
                    GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "2000";
                }
                else if (dataReader.GetValue(3).ToString() == "3")
                {
                    GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "4000";
                }
                else if (dataReader.GetValue(3).ToString() == "4")
                {
                    GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "8000";
                }
                else if (dataReader.GetValue(3).ToString() == "5")
                {
                    GameObject.FindGameObjectWithTag("Plane Size").SetActive(false);
                }
                if (dataReader.GetValue(3).ToString() == "5" && dataReader.GetValue(4).ToString() == "5" && dataReader.GetValue(5).ToString() == "5")
                {
                    GameObject.FindWithTag("Header").SetActive(false);
                }
            }
            dataReader.Close();
            dbConnection.Close();
            dbConnection.Dispose();
            dbCommand.Dispose();
            dataReader.Dispose();


            GameObject.FindGameObjectWithTag("Plane").GetComponent<PolygonCollider2D>().enabled = false;
            GameObject.FindGameObjectWithTag("Plane").transform.localScale = new Vector3(GameObject.FindGameObjectWithTag("Plane").transform.localScale.x - 0.02f, GameObject.FindGameObjectWithTag("Plane").transform.localScale.y - 0.02f, GameObject.FindGameObjectWithTag("Plane").transform.localScale.z - 0.02f);
            GameObject.FindGameObjectWithTag("Plane").GetComponent<PolygonCollider2D>().enabled = true;
        }
        else
        {
            Debug.Log("Yetersiz Folly Para");
        }
    }

    public void MusicButtonClick()
    {
        GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = !GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute;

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
        if (GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute)
        {
            GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicPlay;
            dbCommand.CommandText = "UPDATE gameSettings SET Music = 0 WHERE ID = 1";
        }
        else 
        {
            GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicStop;
            dbCommand.CommandText = "UPDATE gameSettings SET Music = 1 WHERE ID = 1";
        }
        dbCommand.ExecuteNonQuery();
        dbConnection.Close();
        dbConnection.Dispose();
        dbCommand.Dispose();
    }

    public void StartButtonClick()
    {
        Time.timeScale = 1;
        GameObject.FindGameObjectWithTag("Menu").SetActive(false);
        soundButton.SetActive(true);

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
                if (GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute)
                {
                    GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOff;
                }
                else
                {
                    GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOn;
                }
            }
            else
            {
                GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute = true;
                GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute = true;
                if (GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().mute)
                {
                    GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOff;
                }
                else
                {
                    GameObject.FindWithTag("Sound").GetComponent<Image>().sprite = soundOn;
                }
            }
        }
        dataReader.Close();
        dbConnection.Close();
        dbConnection.Dispose();
        dataReader.Dispose();
        dbCommand.Dispose();

        GameObject.FindGameObjectWithTag("Admob").GetComponent<AdmobManager>().bannerView.Hide();
    }

    public void RetryButtonClick()
    {
        GameObject.FindGameObjectWithTag("Admob").GetComponent<AdmobManager>().bannerView.Destroy();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void AdsButtonClick()
    {
        GameObject.FindGameObjectWithTag("Admob").GetComponent<AdmobManager>().ShowReward();
    }

    public void NoADButtonClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Crazy_Games.Folly_Plane");
    }
}
