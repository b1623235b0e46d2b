/*
 * Runs one round: it turns the beak from microphone volume, counts score, and ends the round on an
 * obstacle hit, when the silence meter runs out, or after targetTime seconds once all obstacles
 * are gone. Player collisions arrive through the static OnPlayerCollision event, subscribed only
 * while enabled. GameOver moves the state from PLAY to LEVELEND once, then BeginLevelEnd replays
 * the recorded input with the camera trailing, and RestartLevel reloads the scene after a delay
 * scaled by time survived. The silence meter drains while the microphone is quiet and refills at
 * half that rate while it is loud.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum GameState { PLAY, LEVELEND }

public class GameManager : MonoBehaviour
{
    public GameObject microphoneInput;
    public GameObject obstacleGenerator;
    public GameObject player;
    public GameObject upperBeak;
    public GameObject lowerBeak;
    public GameObject cubeBloom;
    public GameObject fireworks;
    public AudioClip die;
    float silenceTime = 4f;
    float silenceRecoveryRate = 0.5f;
    float silenceDecayRate = 1f;
    /// <summary>
    /// Starts as PLAY, the first enum value, so a round is in play with no explicit setup.
    /// </summary>
    GameState state;
    MicrophoneInput micInputScript;
    float maxSilenceTime;
    GameObject silenceBar;
    GameObject scoreText;
    public Material silenceMaterial;
    float timeSurvived;
    float targetTime = 62f;
    bool levelFinished = false;
    int score = 0;

    public GameState State
    {
        get { return state; }

        set
        {
            if (state != value)
            {
                state = value;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        timeSurvived = 0f;
        maxSilenceTime = silenceTime;
        micInputScript = microphoneInput.GetComponent<MicrophoneInput>();
        scoreText = GameObject.Find("Score");
        silenceBar = GameObject.Find("SilenceBar");

        StartCoroutine(CheckSilence());
    }

    // Update is called once per frame
    void Update()
    {
        if (upperBeak)
        {
            // A volume of 0.005 gives 0 degrees and 0.01 gives 15; the clamp to 0..30 means the
            // upper beak is fully open from 0.015 up.
            upperBeak.transform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(15f * (((micInputScript.maxVolume / 0.005f) - 1f)), 0, 30));
        }
        if (lowerBeak)
        {
            lowerBeak.transform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(-15f * (((micInputScript.maxVolume / 0.005f) - 1f)), -30, 0));
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape after the round ends reloads the current scene; during play it goes to the
            // menu.
            if(State == GameState.LEVELEND)
            {
                Application.LoadLevel(Application.loadedLevelName);
            } else {
                Application.LoadLevel("Menu");
            }
        }
        ManageGUI();
        if (State == GameState.PLAY)
        {
            // Green and blue fall with the meter, so the material shifts from white toward red as
            // silence time runs out.
            silenceMaterial.color = new Color(1f, silenceTime / maxSilenceTime, silenceTime / maxSilenceTime);
            timeSurvived += Time.deltaTime;
            // levelFinished lets this fire once; spawning stops and the coroutine waits for the
            // remaining obstacles.
            if (timeSurvived >= targetTime && !levelFinished)
            {
                levelFinished = true;
                obstacleGenerator.GetComponent<ObstacleGenerator>().Stop();
                StartCoroutine(CheckForObstacles());
            }
        }
    }

    void OnEnable()
    {
        Player.OnPlayerCollision += PlayerCollided;
    }

    void OnDisable()
    {
        Player.OnPlayerCollision -= PlayerCollided;
    }

    void PlayerCollided(string tag)
    {
        // Collisions after the round ends are ignored, so obstacles touched during the replay
        // neither end the round nor score.
        if (State == GameState.PLAY)
        {
            if (tag == "Obstacle")
            {
                GameOver();
            }
            else if (tag == "Score")
            {
                score++;
            }
        }
    }

    void GameOver()
    {
        if (State == GameState.PLAY)
        {
            State = GameState.LEVELEND;
            Instantiate(cubeBloom);
            GetComponent<AudioSource>().PlayOneShot(die);
            micInputScript.End();
            // BeginLevelEnd runs 1.7 seconds after the death sound and bloom start.
            Invoke("BeginLevelEnd", 1.7f);
        }
    }

    void ManageGUI()
    {
        if (silenceBar)
        {
            silenceBar.transform.localScale = new Vector3(silenceTime / maxSilenceTime, 1, 1);
        }
        if (scoreText)
        {
            scoreText.GetComponent<Text>().text = score.ToString();
        }
    }

    IEnumerator CheckSilence()
    {
        // The meter is left untouched for the first five seconds.
        yield return new WaitForSeconds(5);
        while (true)
        {
            if (micInputScript.IsBelowVolumeThreshold())
            {
                // With decay 1 and a maximum of 4, four seconds of continuous quiet from full ends
                // the round; at recovery 0.5, refilling from empty takes eight seconds.
                silenceTime -= Time.deltaTime * silenceDecayRate;
                if (silenceTime < 0)
                {
                    silenceTime = 0;
                }
            }
            else
            {
                silenceTime += Time.deltaTime * silenceRecoveryRate;
                if (silenceTime > maxSilenceTime)
                {
                    silenceTime = maxSilenceTime;
                }
            }
            // GameOver acts only in PLAY, so repeated calls while the meter sits at zero after the
            // round ends do nothing.
            if (silenceTime <= 0f)
            {
                GameOver();
            }
            yield return null;
        }
    }

    IEnumerator CheckForObstacles()
    {
        while (GameObject.FindGameObjectsWithTag("Obstacle").Length > 0)
        {
            yield return null;
        }
        // Fireworks are scheduled only if the player is still in play when the last obstacle is
        // gone; GameOver is then called either way.
        if (State == GameState.PLAY)
        {
            Invoke("InstantiateFireworks", 1.7f);
        }
        GameOver();
    }

    void RestartLevel()
    {
        SceneManager.LoadScene("Game");
    }

    void BeginLevelEnd()
    {
        silenceMaterial.color = new Color(1, 1, 1);
        silenceTime = 0;
        obstacleGenerator.GetComponent<ObstacleGenerator>().Active = false;
        micInputScript.ReplayMicrophoneInput();
        player.transform.position = new Vector3(player.transform.position.x, 0, 0);
        // Setting trail time to zero and back to 7 drops the trail drawn so far, after the player
        // has been moved to y 0.
        player.GetComponent<TrailRenderer>().time = 0f;
        player.GetComponent<TrailRenderer>().time = 7f;
        Camera.main.GetComponent<CameraController>().SetLead(-7.0f);
        GetComponent<AudioSource>().Play();
        // Restart waits 0.71 of the time survived plus 2 seconds; a 62-second round restarts about
        // 46 seconds after the replay begins.
        Invoke("RestartLevel", (timeSurvived * 0.71f) + 2f);
    }

    void InstantiateFireworks()
    {
        GameObject fw = Instantiate(fireworks);
        fw.transform.position = new Vector3(Camera.main.transform.position.x, 0, 0);
        fw.transform.parent = Camera.main.transform;
    }
}
