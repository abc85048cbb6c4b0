/*
 * Loads saved progress from a local SQLite file when the scene starts and pushes it into the plane
 * and the shop UI. After that it keeps the coin and level labels and a set of level-dependent
 * flags current every frame. Start picks the database path by platform. On the first Android
 * launch it copies the packaged file out and seeds one settings row. It then reads the settings
 * table: coins go into the coin field and the three upgrade levels into the Plane component. Plane
 * adds to coin and level during play and writes coin back to the file on a crash.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {

    /// <summary>
    /// Coin balance held in memory. Start loads it, Plane pickups increase it, and it is written
    /// back to the database only when Plane hits a barrier.
    /// </summary>
    public int coin;
    /// <summary>
    /// Current level, starting at 1. Plane raises it every 15 seconds and on level-up pickups, and
    /// lowers it on level-down pickups with no lower bound.
    /// </summary>
    public int level = 1;

    /// <summary>
    /// Update sets these only on the frame the level changes. Level 2 turns on coin10, 3 adds
    /// coin25, 4 and 5 add coin50, and 6 also turns on levelDown and levelUp. The random flag is
    /// not touched here.
    /// </summary>
    public bool coin10, coin25, coin50, random, levelDown, levelUp;

    /// <summary>
    /// True only on the frame where level differs from tmpLevel, so the flag table in Update is
    /// applied once per change and values set elsewhere in between are kept.
    /// </summary>
    bool levelChangeControl = true;
    /// <summary>
    /// Level seen on the previous frame. It starts equal to level, so staying at level 1 triggers
    /// no reset on the first frame.
    /// </summary>
    int tmpLevel = 1;

    /// <summary>
    /// Sprites for the music button: Start shows musicStop while music plays and musicPlay while it
    /// is muted.
    /// </summary>
    public Sprite musicPlay, musicStop, soundOn, soundOff;

    void Start () {

        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // The game begins paused. With timeScale 0, scaled deltaTime is 0, so the plane does not
        // move, and Plane ignores touch steering until timeScale is set back.
        Time.timeScale = 0;
#region Data
        string filePath = string.Empty;

        // Off Android the database is read next to the game data. On Android it lives in
        // persistentDataPath, since a file packed in the APK can only be read through a jar URL.
        if(Application.platform != RuntimePlatform.Android)
        {
            filePath = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
        }
        else
        {
            filePath = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";

            if (!System.IO.File.Exists(filePath))
            {
                // On the first Android launch the packaged database is read out of the APK with a
                // jar:file URL. The empty loop blocks until the read finishes so the bytes are
                // complete before they are written.
                var loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + "com.Crazy_Games.Folly_Plane.db");

                while (!loadDB.isDone) { }

                System.IO.File.WriteAllBytes(filePath, loadDB.bytes);

                // The copied file is then opened and given the settings table plus one seed row
                // with ID 1: 100 coins, all three upgrades at 0, music and sound on.
                System.Data.IDbConnection dbConnection = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + filePath);

                dbConnection.Open();

                string sqlQuery =   @"BEGIN TRANSACTION;
                        CREATE TABLE IF NOT EXISTS `GameSettings` (
                            `ID`    INTEGER PRIMARY KEY AUTOINCREMENT UNIQUE,
                            `NickName`  TEXT,
                            `Coin`  INTEGER,
                            `PlaneSizeLevel`    INTEGER,
                            `PlaneMovement` INTEGER,
                            `PlaneFuelReducationRate`   INTEGER,
                            `Music` INTEGER,
                            `Sound` INTEGER
                        );
                        INSERT INTO `GameSettings` VALUES (1,'Oyuncu',100,0,0,0,1,1);
                        COMMIT;";

                System.Data.IDbCommand dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandText = sqlQuery;
                dbCommand.ExecuteNonQuery();
                dbConnection.Close();
                dbConnection.Dispose();
                dbCommand.Dispose();
            }
        }

        // This read runs on every platform once the path is set; off Android nothing here creates
        // the file first.
        System.Data.IDbConnection dbconn = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + filePath);

        dbconn.Open();

        // Column indexes below follow the CREATE TABLE order: 2 Coin, 3 plane size level, 4
        // movement, 5 fuel reduction rate, 6 Music.
        string sqlQuery2 = "SELECT * FROM gameSettings";

        System.Data.IDbCommand dbcmd = dbconn.CreateCommand();
        dbcmd.CommandText = sqlQuery2;

        System.Data.IDataReader reader = dbcmd.ExecuteReader();

        while (reader.Read())
        {
            // Every value is turned into text and parsed, so each stored column must hold a plain
            // number.
            coin = int.Parse(reader.GetValue(2).ToString());

            GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel = float.Parse(reader.GetValue(3).ToString());
            GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeMovement = float.Parse(reader.GetValue(4).ToString());
            GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeFuelReducationRate = float.Parse(reader.GetValue(5).ToString());

            // When all three upgrades are at the top level 5, the object tagged Header is hidden.
            if (reader.GetValue(3).ToString() == "5" && reader.GetValue(4).ToString() == "5" && reader.GetValue(5).ToString() == "5")
            {
                GameObject.FindWithTag("Header").SetActive(false);
            }

            // Each upgrade label shows its level out of 5, for example 3/5.
            GameObject.FindWithTag("PSLevel").GetComponent<Text>().text = reader.GetValue(3).ToString() + "/5";
            GameObject.FindWithTag("PMLevel").GetComponent<Text>().text = reader.GetValue(4).ToString() + "/5";
            GameObject.FindWithTag("PFRRLevel").GetComponent<Text>().text = reader.GetValue(5).ToString() + "/5";

            GameObject.FindGameObjectWithTag("Plane").GetComponent<PolygonCollider2D>().enabled = false;
            // Each axis of the plane shrinks by 0.02 per size level, so a scale of 1 at level 3
            // becomes 0.94. The collider is switched off before the change and back on after it.
            GameObject.FindGameObjectWithTag("Plane").transform.localScale = new Vector3(GameObject.FindGameObjectWithTag("Plane").transform.localScale.x - (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel * 0.02f),
                GameObject.FindGameObjectWithTag("Plane").transform.localScale.y - (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel * 0.02f),
                GameObject.FindGameObjectWithTag("Plane").transform.localScale.z - (GameObject.FindGameObjectWithTag("Plane").GetComponent<Plane>().planeSizeLevel * 0.02f));
            GameObject.FindGameObjectWithTag("Plane").GetComponent<PolygonCollider2D>().enabled = true;

            // The next upgrade price doubles with each level: 0 costs 500, 1 costs 1000, 2 costs
            // 2000, 3 costs 4000, 4 costs 8000. At level 5 the upgrade object is hidden instead,
            // and any other value leaves the price label unchanged.
            if (reader.GetValue(3).ToString() == "0")
            {
                GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "500";
            }
            else if (reader.GetValue(3).ToString() == "1")
            {
                GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "1000";
            }
            else if (reader.GetValue(3).ToString() == "2")
            {
                GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "2000";
            }
            else if (reader.GetValue(3).ToString() == "3")
            {
                GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "4000";
            }
            else if (reader.GetValue(3).ToString() == "4")
            {
                GameObject.FindWithTag("PS Price").GetComponent<Text>().text = "8000";
            }
            else if (reader.GetValue(3).ToString() == "5")
            {
                GameObject.FindGameObjectWithTag("Plane Size").SetActive(false);
            }

            // Same price ladder and level-5 hiding for the movement upgrade.
            if (reader.GetValue(4).ToString() == "0")
            {
                GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "500";
            }
            else if (reader.GetValue(4).ToString() == "1")
            {
                GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "1000";
            }
            else if (reader.GetValue(4).ToString() == "2")
            {
                GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "2000";
            }
            else if (reader.GetValue(4).ToString() == "3")
            {
                GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "4000";
            }
            else if (reader.GetValue(4).ToString() == "4")
            {
                GameObject.FindWithTag("PM Price").GetComponent<Text>().text = "8000";
            }
            else if (reader.GetValue(4).ToString() == "5")
            {
                GameObject.FindGameObjectWithTag("Plane Movement").SetActive(false);
            }

            // Same price ladder and level-5 hiding for the fuel reduction upgrade.
            if (reader.GetValue(5).ToString() == "0")
            {
                GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "500";
            }
            else if (reader.GetValue(5).ToString() == "1")
            {
                GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "1000";
            }
            else if (reader.GetValue(5).ToString() == "2")
            {
                GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "2000";
            }
            else if (reader.GetValue(5).ToString() == "3")
            {
                GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "4000";
            }
            else if (reader.GetValue(5).ToString() == "4")
            {
                GameObject.FindWithTag("PFRR Price").GetComponent<Text>().text = "8000";
            }
            else if (reader.GetValue(5).ToString() == "5")
            {
                GameObject.FindGameObjectWithTag("Plane Fuel Reducation Rate").SetActive(false);
            }

            // A Music value of 1 unmutes the main music and any other value mutes it. The mute
            // state is read right after being set, so the button shows musicStop while music plays
            // and musicPlay while muted.
            if (reader.GetValue(6).ToString() == "1")
            {
                GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = false;

                if(GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute)
                {
                    GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicPlay;
                }
                else
                {
                    GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicStop;
                }
            }
            else
            {
                GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = true;

                if (GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute)
                {
                    GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicPlay;
                }
                else
                {
                    GameObject.FindWithTag("Music").GetComponent<Image>().sprite = musicStop;
                }
            }
        }

        reader.Close();
        dbconn.Close();
        dbconn.Dispose();
        reader.Dispose();
        dbcmd.Dispose();

        #endregion
    }

	/// <summary>
	/// Runs every frame: refreshes the coin and level labels from the fields, then detects a level
	/// change by comparing level with tmpLevel.
	/// </summary>
	void Update () {

        GameObject.FindWithTag("Coin").GetComponent<Text>().text = coin.ToString();
        GameObject.FindWithTag("Level").GetComponent<Text>().text = level.ToString();

        if (level == tmpLevel)
        {
            levelChangeControl = false;
        }
        else
        {
            levelChangeControl = true;
            tmpLevel = level;
        }

        // Example: level goes from 3 to 4. On that frame levelChangeControl is true and tmpLevel
        // becomes 4, so coin50 turns on; nothing here runs again until the level changes. Levels
        // below 1 or above 6 match no branch, so the flags keep their last values.
        if (level == 1 && levelChangeControl)
        {
            coin10 = false;
            coin25 = false;
            coin50 = false;
            levelDown = false;
            levelUp = false;
        }
        else if (level == 2 && levelChangeControl)
        {
            coin10 = true;
            coin25 = false;
            coin50 = false;
            levelDown = false;
            levelUp = false;
        }
        else if (level == 3 && levelChangeControl)
        {
            coin10 = true;
            coin25 = true;
            coin50 = false;
            levelDown = false;
            levelUp = false;
        }
        else if (level == 4 && levelChangeControl)
        {
            coin10 = true;
            coin25 = true;
            coin50 = true;
            levelDown = false;
            levelUp = false;
        }
        else if (level == 5 && levelChangeControl)
        {
            // Level 5 sets the same flags as level 4.
            coin10 = true;
            coin25 = true;
            coin50 = true;
            levelDown = false;
            levelUp = false;
        }
        else if (level == 6 && levelChangeControl)
        {
            // Level 6 is the only level that turns on levelDown and levelUp.
            coin10 = true;
            coin25 = true;
            coin50 = true;
            levelDown = true;
            levelUp = true;
        }
    }
}
