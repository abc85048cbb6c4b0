/*
 * Flies the player's plane. Each frame it steers from touch swipes, moves forward, raises the
 * level every 15 seconds and burns fuel; once fuel is gone the plane drops under gravity. During
 * noclip it switches barrier colliders off. Trigger contacts collect coins, fuel and level pickups
 * and mark road pieces. A barrier collision while noclip is off pauses the game, writes the coin
 * total to the SQLite settings row and opens the dead menu. Coin and level live in the
 * GameSettings component, whose Start also fills the three upgrade fields here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Plane : MonoBehaviour {

    /// <summary>
    /// Forward speed in units per second along local x. While fuel lasts it is reset every frame to
    /// 4 plus the level.
    /// </summary>
    public float speed;
    /// <summary>
    /// Seconds since the last level change. At 15 the level rises, and level pickups also reset it
    /// to 0.
    /// </summary>
    public float counter;
    /// <summary>
    /// Fuel from 0 to 100: the fuel bar is scaled by fuel / 100, and a fuel pickup sets it back to
    /// 100.
    /// </summary>
    public float fuel;
    public float fuelReducationRate;
    public float acceleration;

    /// <summary>
    /// Upgrade levels filled by GameSettings.Start from the database, shown in the shop as 0 to 5.
    /// </summary>
    public float planeSizeLevel;
    public float planeMovement;
    public float planeFuelReducationRate;

    public float noclipCounter;

    public AudioClip coin, levelChange, levelWin, levelDown, levelUp;

    public Sprite planeStopEngine;

    /// <summary>
    /// While true, barrier colliders are disabled each frame and barrier hits do not end the game.
    /// It switches itself off after 5 seconds.
    /// </summary>
    public bool noclip;

    public GameObject deadMenu;

    void Start () {
		
	}

	void Update () {

        if (Input.touchCount > 0)
        {
            // Swipes steer only while the game runs, since timeScale is 0 during the pause.
            if (Input.GetTouch(0).phase == TouchPhase.Moved && Time.timeScale != 0)
            {
                Vector2 touchSwipeDistance = Input.GetTouch(0).deltaPosition;
                // Vertical swipe distance is divided by 15 minus the movement upgrade. A 30-pixel
                // swipe therefore turns 2 degrees at level 0 and 3 degrees at level 5.
                transform.Rotate(0, 0, touchSwipeDistance.y / (15 - planeMovement));
            }
        }

        #region NoclipControl
        if (noclip)
        {
            // Noclip time is counted in scaled seconds and ends after 5. The counter is reset so
            // the next noclip gets a full 5 seconds.
            if (noclipCounter >= 5)
            {
                noclip = false;
                noclipCounter = 0;
            }
            else
            {
                noclipCounter += Time.deltaTime;
            }
        }
        #endregion

        // Moves along the plane's own x axis, so the rotation from swipes sets the flight
        // direction.
        transform.Translate(speed * Time.deltaTime, 0, 0);

        #region LevelControl
        // Every 15 seconds of play the level rises by one and the level-up image shows for 2
        // seconds. While fuel is left, the speed bump is overwritten later in the same frame,
        // because speed then becomes 4 plus the new level.
        if (counter >= 15)
        {
            GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().level += 1;
            speed += 1;
            counter = 0;

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(levelChange, 1f);

            GameObject.FindWithTag("Level Down IMG").GetComponent<Image>().enabled = false;
            GameObject.FindWithTag("Level Up IMG").GetComponent<Image>().enabled = true;
            Invoke("LevelUpDownIMGHide", 2f);
        }
        else
        {
            counter += Time.deltaTime;
        }
        #endregion

        #region FuelControl
        if (fuel > 0)
        {
            // Burn per second is fuelReducationRate minus 80% of the fuel upgrade. With a rate of
            // 5 and upgrade 5 that is 5 - 4 = 1, so a full tank lasts 100 seconds at normal time
            // scale. Fuel stays still while paused.
            fuel -= Time.deltaTime * (fuelReducationRate - (planeFuelReducationRate - (planeFuelReducationRate*0.2f))) * Time.timeScale;
            GameObject.FindGameObjectWithTag("Fuel Status").GetComponent<Transform>().localScale = new Vector2(fuel / 100, 1);

            GameObject.FindGameObjectWithTag("PlaneSound").GetComponent<AudioSource>().volume = 0.05f;
            speed = 4 + GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().level;

            GetComponent<Animator>().enabled = true;
            GetComponent<Rigidbody2D>().gravityScale = 0;
        }
        else
        {
            // Out of fuel: engine sound off, speed falls by acceleration each second, animation
            // stops on the stopped-engine sprite and gravity pulls the plane down.
            GameObject.FindGameObjectWithTag("PlaneSound").GetComponent<AudioSource>().volume = 0;
            speed -= Time.deltaTime * acceleration;

            GetComponent<Animator>().enabled = false;
            GetComponent<SpriteRenderer>().sprite = planeStopEngine;

            GetComponent<Rigidbody2D>().gravityScale = 1;
        }
        #endregion

        #region NoclipControl2
        if (noclip)
        {
            // Barriers are looked up again every frame, so every active barrier at that moment
            // follows the noclip state. A barrier without a PolygonCollider2D throws on access and
            // is skipped by the empty catch.
            GameObject[] go = GameObject.FindGameObjectsWithTag("Barrier");

            foreach (var item in go)
            {
                try
                {
                    item.GetComponent<PolygonCollider2D>().enabled = false;
                }
                catch(Exception)
                {

                }
            }
        }
        else
        {
            GameObject[] go = GameObject.FindGameObjectsWithTag("Barrier");

            foreach (var item in go)
            {
                try
                {
                    item.GetComponent<PolygonCollider2D>().enabled = true;
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles each trigger contact by the tag of the other object. Each pickup is deactivated so
    /// it counts only once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D Object)
    {
        #region TriggerControl
        if (Object.gameObject.tag == "Trigger")
        {
            // A trigger inside road piece n sets status on piece (n + 3) mod 5, counting Road as
            // 0: Road to Road3, Road1 to Road4, Road2 to Road, Road3 to Road1, Road4 to Road2.
            // Pieces are matched by root object name, so those names must stay exactly as written.
            if (Object.gameObject.transform.root.gameObject.name == "Road")
            {
                GameObject.Find("Road3").GetComponent<Road>().status = true;
            }
            else if (Object.gameObject.transform.root.gameObject.name == "Road1")
            {
                GameObject.Find("Road4").GetComponent<Road>().status = true;
            }
            else if (Object.gameObject.transform.root.gameObject.name == "Road2")
            {
                GameObject.Find("Road").GetComponent<Road>().status = true;
            }
            else if (Object.gameObject.transform.root.gameObject.name == "Road3")
            {
                GameObject.Find("Road1").GetComponent<Road>().status = true;
            }
            else if (Object.gameObject.transform.root.gameObject.name == "Road4")
            {
                GameObject.Find("Road2").GetComponent<Road>().status = true;
            }
        }
        #endregion
        else if (Object.gameObject.tag == "Coin 5")
        {
            // Coin pickups add their tag value (5, 10, 25 or 50) to the in-memory balance, which
            // reaches the database only on a barrier crash.
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);
            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin += 5;
        }
        else if (Object.gameObject.tag == "Coin 10")
        {
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);
            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin += 10;
        }
        else if (Object.gameObject.tag == "Coin 25")
        {
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);
            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin += 25;
        }
        else if (Object.gameObject.tag == "Coin 50")
        {
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);
            GameObject.FindWithTag("GameSettings").GetComponent<GameSettings>().coin += 50;
        }
        else if (Object.gameObject.tag == "Level Up")
        {
            // Same level-up as the 15-second timer. Resetting counter puts the next timed level-up
            // a full 15 seconds away.
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);

            GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().level += 1;
            speed += 1;
            counter = 0;

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(levelChange, 1f);

            GameObject.FindWithTag("Level Down IMG").GetComponent<Image>().enabled = false;
            GameObject.FindWithTag("Level Up IMG").GetComponent<Image>().enabled = true;
            Invoke("LevelUpDownIMGHide", 2f);
        }
        else if (Object.gameObject.tag == "Level Down")
        {
            Object.gameObject.SetActive(false);

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);

            // Level and speed drop by one with no lower bound; GameSettings leaves its flags
            // unchanged for levels below 1.
            GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().level -= 1;
            speed -= 1;
            counter = 0;

            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(levelDown, 1f);
            GameObject.FindWithTag("Level Down IMG").GetComponent<Image>().enabled = true;
            GameObject.FindWithTag("Level Up IMG").GetComponent<Image>().enabled = false;

            Invoke("LevelUpDownIMGHide", 2f);
        }
        else if (Object.gameObject.tag == "Fuel")
        {
            Object.gameObject.SetActive(false);
            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(coin, 1f);
            // Refills to a full tank.
            fuel = 100;
        }
    }

    /// <summary>
    /// Only barrier hits with noclip off end the run; any other collision resets the plane's pose.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D Object)
    {
        if (Object.gameObject.tag == "Barrier" && !noclip)
        {
            // Pausing first stops movement, fuel burn and steering while the end-of-run steps run.
            Time.timeScale = 0;

            #region SaveMoneyToDB
            string filePath = string.Empty;

            if (Application.platform != RuntimePlatform.Android)
            {
                filePath = Application.dataPath + "/com.Crazy_Games.Folly_Plane.db";
            }
            else
            {
                filePath = Application.persistentDataPath + "/com.Crazy_Games.Folly_Plane.db";
            }

            System.Data.IDbConnection dbconn = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + filePath);

            dbconn.Open();

            // Only the Coin column of the row with ID 1 is written, through a parameter. Upgrade
            // levels and sound settings stay as stored.
            string sqlQuery2 = "UPDATE GameSettings SET Coin = @coin WHERE ID = 1";

            System.Data.IDbCommand dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = sqlQuery2;

            System.Data.IDbDataParameter coinParameter = dbcmd.CreateParameter();
            coinParameter.ParameterName = "@coin";
            coinParameter.Value = GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>().coin;
            dbcmd.Parameters.Add(coinParameter);

            dbcmd.ExecuteNonQuery();

            dbconn.Close();
            dbcmd.Dispose();
            dbconn.Dispose();
            #endregion

            GameObject.FindWithTag("Level Up IMG").GetComponent<Image>().enabled = false;
            GameObject.FindWithTag("Level Down IMG").GetComponent<Image>().enabled = false;
            GameObject.FindWithTag("Game Over IMG").GetComponent<Image>().enabled = true;

            #region Admob
            // Shows the banner view held by the component on the object tagged Admob.
            GameObject.FindGameObjectWithTag("Admob").GetComponent<AdmobManager>().bannerView.Show();
            #endregion

            GameObject.FindWithTag("MainMusic").GetComponent<AudioSource>().mute = true;
            GameObject.FindWithTag("PlaneSound").GetComponent<AudioSource>().mute = true;
            GameObject.FindWithTag("OtherSounds").GetComponent<AudioSource>().PlayOneShot(levelWin, 1f);

            deadMenu.SetActive(true);

            // Random.Range with ints excludes 30, giving 0 to 29. The ten multiples of 3 make the
            // interstitial show on about one crash in three.
            if (UnityEngine.Random.Range(0, 30) % 3 == 0)
            {
                GameObject.FindGameObjectWithTag("Admob").GetComponent<AdmobManager>().ShowInterstitial();
            }
        }
        else
        {
            // Keeps only the w part of the rotation, zeroing x, y and z, and puts the plane back
            // at height 0 while keeping its x and z.
            transform.rotation = new Quaternion(0, 0, 0, transform.rotation.w);
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }

    /// <summary>
    /// Called by name through Invoke 2 seconds after any level change and hides both images. An
    /// earlier pending call can therefore hide an image shown by a later change.
    /// </summary>
    void LevelUpDownIMGHide()
    {
        GameObject.FindWithTag("Level Up IMG").GetComponent<Image>().enabled = false;
        GameObject.FindWithTag("Level Down IMG").GetComponent<Image>().enabled = false;
    }

    }
