using UnityEngine;

/// <summary>
/// One segment of the road loop Road, Road3, Road1, Road4, Road2. When the plane sets status, the
/// segment moves ahead by the loop's length and brings back its pickups as the current level allows.
/// </summary>
public class Road : MonoBehaviour {

    public bool status;

    // Length of one segment; the loop is five segments long.
    public float length;

    void Start () {

    }

    void Update () {

        if (status)
        {
            transform.position = new Vector3(transform.position.x + length * 5, transform.position.y, transform.position.z);

            GameSettings gameSettings = GameObject.FindGameObjectWithTag("GameSettings").GetComponent<GameSettings>();

            // Coin 5 and Fuel always come back; the other pickups follow the flags that
            // GameSettings sets for the level. Children with other tags are left as they are.
            foreach (Transform child in transform)
            {
                if (child.gameObject.tag == "Coin 5" || child.gameObject.tag == "Fuel")
                {
                    child.gameObject.SetActive(true);
                }
                else if (child.gameObject.tag == "Coin 10")
                {
                    child.gameObject.SetActive(gameSettings.coin10);
                }
                else if (child.gameObject.tag == "Coin 25")
                {
                    child.gameObject.SetActive(gameSettings.coin25);
                }
                else if (child.gameObject.tag == "Coin 50")
                {
                    child.gameObject.SetActive(gameSettings.coin50);
                }
                else if (child.gameObject.tag == "Level Up")
                {
                    child.gameObject.SetActive(gameSettings.levelUp);
                }
                else if (child.gameObject.tag == "Level Down")
                {
                    child.gameObject.SetActive(gameSettings.levelDown);
                }
            }

            status = false;
        }
    }
}
