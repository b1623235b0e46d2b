/*
 * Drives the menu by the player's height: holding it above 2.5 fills a play meter and below -2.5 a
 * quit meter, each at half a unit per second, and a meter drains at one unit per second otherwise.
 * A meter reaching 1 loads the game or quits, and the matching button text turns red as it fills.
 * Start shifts the player for the screen aspect and shows the first microphone name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{

    public GameObject player;
    public GameObject playButton;
    public GameObject quitButton;
    public GameObject text;
    float playLoad = 0;
    float quitLoad = 0;

    // Use this for initialization
    void Start()
    {
        float aspect = (1f * Screen.width) / (1f * Screen.height);
        // At 16:9 (about 1.777) the shift is zero; at 4:3 (1.333) the player moves left by about
        // 1.82.
        player.transform.position = new Vector3(player.transform.position.x - (5.45f * ((1.777f / aspect) - 1)), 0f);
        if (Microphone.devices.Length > 0)
        {
            text.GetComponent<Text>().text = Microphone.devices[0] + " - DETECTED";
        }
        else
        {
            text.GetComponent<Text>().text = "No Microphone Detected!";
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (player.transform.position.y > 2.5f)
        {
            // Two seconds of holding fills the meter from empty.
            playLoad += Time.deltaTime * 0.5f;
        }
        else if (playLoad > 0)
        {
            playLoad -= Time.deltaTime;
        }
        if (player.transform.position.y < -2.5f)
        {
            quitLoad += Time.deltaTime * 0.5f;
        }
        else if (quitLoad > 0)
        {
            quitLoad -= Time.deltaTime;
        }
        playButton.GetComponent<Text>().color = new Color(1, 1 - playLoad, 1 - playLoad);
        quitButton.GetComponent<Text>().color = new Color(1, 1 - quitLoad, 1 - quitLoad);
        if (Input.GetKeyDown(KeyCode.Escape) || quitLoad >= 1)
        {
            Application.Quit();
        }
        else
        {
            if (playLoad >= 1)
            {
                Application.LoadLevel("Game");
            }
        }
    }
}
