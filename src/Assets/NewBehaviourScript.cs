/*
 * Drives the player through one stage. Each frame it sets the x position from elapsed time and the
 * stage speed. It steers y from the first touch's drag plus the Vertical axis, and moves the
 * camera and the "Wall" object along with it. Ring triggers add to the ring count and combo and
 * lengthen the trails. A Terrain trigger ends the run, keeps the best ring count and progress
 * percentage for the stage in PlayerPrefs, and may show an interstitial ad. Passing the stage's
 * goal x saves the stage as cleared at 100% and shows the clear UI. Setting stop to 1 freezes all
 * per-frame work after either outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
using GoogleMobileAds.Api;

public class NewBehaviourScript : MonoBehaviour {

    /// <summary>
    /// Drag offset from startPos in screen pixels. Its y is scaled into vertical movement every
    /// frame, and it is zeroed when the touch ends.
    /// </summary>
    Vector2 direction = new Vector2(0f, 0f);
    /// <summary>
    /// Anchor the drag is measured from. Each frame it is pulled toward the finger, so a held
    /// finger gives a shrinking offset.
    /// </summary>
    Vector2 startPos = new Vector2(0f, 0f);
    /// <summary>
    /// Camera position relative to the player, captured once in Start and reapplied each frame.
    /// </summary>
    private Vector3 cameraOffset;
    /// <summary>
    /// Player position from the previous frame. It is the base for the new y and for the motion
    /// that sets the rotation.
    /// </summary>
    private Vector3 prev;
    private int stage;
    private int speed;
    private int ring;
    /// <summary>
    /// 0 while the run is live, 1 after clear or failure. Update skips all movement and input once
    /// it is 1.
    /// </summary>
    private int stop;
    /// <summary>
    /// 1 when the current touch began over a UI element, so that touch's moves are ignored until a
    /// new touch begins.
    /// </summary>
    private int uitap;
    private int cleared;
    private int failed;
    /// <summary>
    /// World x the player must pass to clear the stage. It is also the divisor for the failure
    /// percentage.
    /// </summary>
    private int goalPosition;
    private InterstitialAd interstitial;
    /// <summary>
    /// Divisor for how fast the anchor catches up with the finger. It is stored under the "Speed"
    /// PlayerPrefs key.
    /// </summary>
    private float sensitivity;
    /// <summary>
    /// Seconds of live play. It drives both the x position and the bobbing, and stops growing once
    /// stop is set.
    /// </summary>
    private float count;

    void Awake()
    {
        Application.targetFrameRate = 60;
        stage = GameObject.Find("GameController").GetComponent<GameController>().stage;
        // Data.countAd counts scene loads. An ad is requested only once the count passes 2, and
        // the failure path resets it to 0 after its show attempt.
        Data.countAd++;
        if (Data.countAd > 2)
        {
            RequestInterstitial();
        }
    }



    // Use this for initialization
    void Start () {
        prev = GetComponent<Transform>().position;
        cameraOffset = Camera.main.GetComponent<Transform>().position - GetComponent<Transform>().position;
        ring = 0;
        uitap = 0;
        Data.combo = 0;
        // A finger already down at scene start becomes the anchor, so the first frame does not
        // jump.
        if (Input.touchCount > 0)
        {
            ResetTouch();
        }
        // Per-stage speed and goal x. A stage not listed keeps speed 0 and goal 0. Stage 0's goal
        // of 99999 lies far past every other goal.
        if (stage == 0)
        {
            speed = 16;
            goalPosition = 99999;
        }
        else if (stage == 1)
        {
            speed = 16;
            goalPosition = 1959;
        }
        else if (stage == 3)
        {
            speed = 20;
            goalPosition = 1600;
        }
        else if (stage == 2)
        {
            speed = 16;
            goalPosition = 1703;
        }
        else if (stage == 8)
        {
            speed = 12;
            goalPosition = 1475;
        }
        else if (stage == 4)
        {
            speed = 16;
            goalPosition = 1960;
        }
        else if (stage == 6)
        {
            speed = 20;
            goalPosition = 2208;
        }
        else if (stage == 5)
        {
            speed = 12;
            goalPosition = 1773;
        }
        else if (stage == 9)
        {
            speed = 20;
            goalPosition = 2360;
        }
        else if (stage == 7)
        {
            speed = 20;
            goalPosition = 1618;
        }
        else if (stage == 10)
        {
            speed = 30;
            goalPosition = 4970;
        } else if (stage == 11)
        {
            speed = 20;
            goalPosition = 3000;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector3(speed, 0f, 0f);
        cleared = 0;
        failed = 0;
        stop = 0;
        // The slider shows 2.4 minus sensitivity, so the default 1.2 shows as 1.2, and a higher
        // slider value means a smaller divisor.
        sensitivity = PlayerPrefs.GetFloat("Speed", 1.2f);
        if (SceneManager.GetActiveScene().name == "Config")
        {
            GameObject.Find("ConfigSlider").GetComponent<Slider>().value = 2.4f - sensitivity;
        }

    }
	
	// Update is called once per frame
	void Update () {
        if (SceneManager.GetActiveScene().name == "Config")
        {
            // In the Config scene the slider is read back and saved every frame, so changes
            // persist immediately.
            sensitivity = 2.4f - GameObject.Find("ConfigSlider").GetComponent<Slider>().value;
            PlayerPrefs.SetFloat("Speed", sensitivity);
        }
        if (stop == 0)
        {
            count += Time.deltaTime;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // Touches that start on UI, such as buttons, must not steer the player.
                        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            uitap = 1;
                        }
                        else
                        {
                            uitap = 0;
                            startPos = touch.position;
                        }
                        break;
                    case TouchPhase.Moved:
                        if (uitap == 0)
                        {
                            // Example with sensitivity 1.2, anchor y 100 and finger y 160:
                            // direction.y is 60, and the anchor moves to 160 - 60/1.2 = 110.
                            // Holding still, the next offset is 50, then about 41.7. The offset is
                            // divided by sensitivity each frame, so it decays when sensitivity is
                            // above 1.
                            direction = touch.position - startPos;
                            startPos = touch.position - (touch.position - startPos) / sensitivity;
                        }
                        break;
                    case TouchPhase.Stationary:
                        if (uitap == 0)
                        {
                            // Stationary repeats the Moved update, so a held finger keeps steering
                            // while its offset decays.
                            direction = touch.position - startPos;
                            startPos = touch.position - (touch.position - startPos) / sensitivity;
                        }
                        break;
                    case TouchPhase.Ended:
                        if (uitap == 0)
                        {
                            // Releasing the finger stops the touch steering, and y then holds at
                            // its last value apart from axis input and bobbing.
                            direction = new Vector2(0f, 0f);
                        }
                        break;
                }
            }

            // x comes from time, not physics: speed 16 after 2 s gives 16*2 - 3.24 = 28.76. y adds
            // 0.008 per pixel of offset, so an offset of 60 raises y by 0.48 this frame.
            GetComponent<Transform>().position = new Vector3(speed * count - 3.24f, prev.y + direction.y * 0.008f, prev.z);
            // Keyboard or gamepad vertical input adds up to 0.8 per frame on top of touch
            // steering.
            GetComponent<Transform>().position += new Vector3(0, Input.GetAxis("Vertical") * 0.8f, 0);
            GetComponent<Transform>().position -= new Vector3(0, Mathf.Sin(count*5) * 0.01f, 0); //y軸のバウンド
            Vector3 position_diff = GetComponent<Transform>().position - prev;
            prev = GetComponent<Transform>().position;
            // Vector3.Angle against straight down is unsigned. Level motion gives 90 - 95 = -5
            // degrees, rising motion tilts up and falling motion tilts down.
            GetComponent<Transform>().rotation = Quaternion.Euler(0f, 0f, Vector3.Angle(new Vector3(0f, -1f, 0f), position_diff) - 95f);
            // Keeps the Wall 7 units behind the player at the same height.
            GameObject.Find("Wall").GetComponent<Transform>().position = new Vector3(prev.x - 7f, prev.y, 0);
            // Stage 8's camera follows the player's full y. Other stages follow y divided by 1.5,
            // which damps vertical camera motion.
            if(stage == 8)
            {
                Camera.main.GetComponent<Transform>().position = new Vector3(
                        cameraOffset.x + GetComponent<Transform>().position.x,
                        cameraOffset.y + GetComponent<Transform>().position.y,
                        Camera.main.GetComponent<Transform>().position.z);
            }
            else
            {
                Camera.main.GetComponent<Transform>().position = new Vector3(
                        cameraOffset.x + GetComponent<Transform>().position.x,
                        cameraOffset.y + GetComponent<Transform>().position.y / 1.5f,
                        Camera.main.GetComponent<Transform>().position.z);
            }
            // The cleared flag makes the clear sequence run only once.
            if (cleared == 0)
            {
                if (GetComponent<Transform>().position.x > goalPosition)
                {
                    // ClearedStage only ever increases, so replaying an earlier stage does not
                    // lower progress.
                    if(PlayerPrefs.GetInt("ClearedStage") < stage)
                    {
                        PlayerPrefs.SetInt("ClearedStage", stage);
                    }
                    UpdatePercentage100();
                    cleared = 1;
                    // UpdateScore saves the best ring count and fills the "Clear Rings" label
                    // before that label slides in below.
                    UpdateScore();
                    Camera.main.GetComponent<AudioSource>().Stop();
                    GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f, 0f);
                    stop = 1;
                    GameObject.Find("Clear Canvas").GetComponent<Canvas>().enabled = true;
                    GameObject.Find("Clear Rings").GetComponent<RectTransform>().DOLocalMoveX(0, 0.1f);
                    GameObject.Find("Conglaturations").GetComponent<RectTransform>().DOLocalMoveX(0, 0.1f);
                }
            }
            Color d = new Color(0f, 0f, 0f, 0.01f);
            // In stage 1, between 5 s and 8 s of play, the Finger sprite loses 0.01 alpha per
            // frame. That is about 180 frames at 60 fps, which fades it out.
            if(stage == 1 && count > 5 && count<8)
            {
                GameObject.Find("Finger").GetComponent<SpriteRenderer>().color -= d;
            }
        }

    }

    /// <summary>
    /// Handles ring pickups and terrain collisions. Each one updates the shared ring, combo and
    /// stop state that Update reads.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider2d)
    {
        if (collider2d.CompareTag("Ring"))
        {
            // Disabling the ring's collider makes each ring count only once.
            collider2d.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            collider2d.gameObject.GetComponent<Ring>().setColor(1);
            ring++;
            Data.combo++;
            GameObject.Find("Combo Text").GetComponent<Text>().text = Data.combo.ToString();
            GameObject.Find("Combo Text").GetComponent<Transform>().position = RectTransformUtility.WorldToScreenPoint(Camera.main, GetComponent<Transform>().position) + new Vector2(0f, 0f);
            GameObject.Find("Combo Text").GetComponent<TypefaceAnimator>().Play();
            // Trail length grows 0.05 s per combo and is capped at 1.4 s, which is reached at
            // combo 28.
            GameObject.Find("TrailWhite").GetComponent<TrailRenderer>().time = Mathf.Min(0.05f * Data.combo, 1.4f);
            GameObject.Find("TrailBlack").GetComponent<TrailRenderer>().time = Mathf.Min(0.05f * Data.combo, 1.4f);
        }
        // The failed flag keeps repeated terrain contacts from saving and showing the retry UI
        // more than once.
        if (collider2d.CompareTag("Terrain") && failed == 0)
        {
            failed = 1;
            UpdateScore();
            UpdatePercentage();
            Camera.main.GetComponent<AudioSource>().Stop();
            GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f, 0f);
            stop = 1;
            if (Data.countAd > 2)
            {
                // The ad is shown only if it has finished loading. The counter is reset either
                // way, so the next request comes after three more loads.
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                }
                Data.countAd = 0;
            }
            GameObject.Find("Retry Canvas").GetComponent<Canvas>().enabled = true;
            GameObject.Find("Percent").GetComponent<RectTransform>().DOLocalMoveX(0, 0.1f);
            GameObject.Find("Retry").GetComponent<RectTransform>().DOLocalMoveX(0, 0.1f);
        }
    }


    void UpdatePercentage()
    {
        // Example: at x 980 in stage 1 (goal 1959), 98000 / 1959 ≈ 50.02, which floors to 50. The
        // saved value is replaced only when it is higher, and a missing key reads as 0.
        int percentageInt = (int)Mathf.Floor(GetComponent<Transform>().position.x * 100 / goalPosition);
        if (stage == 1)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage1"))
            {
                PlayerPrefs.SetInt("Percentage1", percentageInt);
            }
        }
        else if (stage == 2)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage2"))
            {
                PlayerPrefs.SetInt("Percentage2", percentageInt);
            }
        }
        else if (stage == 3)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage3"))
            {
                PlayerPrefs.SetInt("Percentage3", percentageInt);
            }
        }
        else if (stage == 4)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage4"))
            {
                PlayerPrefs.SetInt("Percentage4", percentageInt);
            }
        }
        else if (stage == 5)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage5"))
            {
                PlayerPrefs.SetInt("Percentage5", percentageInt);
            }
        }
        else if (stage == 6)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage6"))
            {
                PlayerPrefs.SetInt("Percentage6", percentageInt);
            }
        }
        else if (stage == 7)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage7"))
            {
                PlayerPrefs.SetInt("Percentage7", percentageInt);
            }
        }
        else if (stage == 8)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage8"))
            {
                PlayerPrefs.SetInt("Percentage8", percentageInt);
            }
        }
        else if (stage == 9)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage9"))
            {
                PlayerPrefs.SetInt("Percentage9", percentageInt);
            }
        }
        else if (stage == 10)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage10"))
            {
                PlayerPrefs.SetInt("Percentage10", percentageInt);
            }
        }
        else if (stage == 11)
        {
            if (percentageInt > PlayerPrefs.GetInt("Percentage11"))
            {
                PlayerPrefs.SetInt("Percentage11", percentageInt);
            }
        }
        // The label is set for every stage, including stage 0, which saves nothing.
        GameObject.Find("Percent").GetComponent<Text>().text = percentageInt.ToString() + "%";
    }

    /// <summary>
    /// Overwrites the stage's percentage with 100 on clear, without comparing it to the old value.
    /// </summary>
    void UpdatePercentage100()
    {
        if (stage == 1)
        {
            PlayerPrefs.SetInt("Percentage1", 100);
        }
        else if (stage == 2)
        {
            PlayerPrefs.SetInt("Percentage2", 100);
        }
        else if (stage == 3)
        {
            PlayerPrefs.SetInt("Percentage3", 100);
        }
        else if (stage == 4)
        {
            PlayerPrefs.SetInt("Percentage4", 100);
        }
        else if (stage == 5)
        {
            PlayerPrefs.SetInt("Percentage5", 100);
        }
        else if (stage == 6)
        {
            PlayerPrefs.SetInt("Percentage6", 100);
        }
        else if (stage == 7)
        {
            PlayerPrefs.SetInt("Percentage7", 100);
        }
        else if (stage == 8)
        {
            PlayerPrefs.SetInt("Percentage8", 100);
        }
        else if (stage == 9)
        {
            PlayerPrefs.SetInt("Percentage9", 100);
        }
        else if (stage == 10)
        {
            PlayerPrefs.SetInt("Percentage10", 100);
        }
        else if (stage == 11)
        {
            PlayerPrefs.SetInt("Percentage11", 100);
        }
    }

    /// <summary>
    /// Keeps the per-stage best ring count, then writes "ring/max rings" using Data.getMaxRing for
    /// the clear label.
    /// </summary>
    void UpdateScore()
    {
        if (stage == 1)
        {
            if (ring > PlayerPrefs.GetInt("RingCount1"))
            {
                PlayerPrefs.SetInt("RingCount1", ring);
            }
        }
        else if (stage == 2)
        {
            if (ring > PlayerPrefs.GetInt("RingCount2"))
            {
                PlayerPrefs.SetInt("RingCount2", ring);
            }
        }
        else if (stage == 3)
        {
            if (ring > PlayerPrefs.GetInt("RingCount3"))
            {
                PlayerPrefs.SetInt("RingCount3", ring);
            }
        }
        else if (stage == 4)
        {
            if (ring > PlayerPrefs.GetInt("RingCount4"))
            {
                PlayerPrefs.SetInt("RingCount4", ring);
            }
        }
        else if (stage == 5)
        {
            if (ring > PlayerPrefs.GetInt("RingCount5"))
            {
                PlayerPrefs.SetInt("RingCount5", ring);
            }
        }
        else if (stage == 6)
        {
            if (ring > PlayerPrefs.GetInt("RingCount6"))
            {
                PlayerPrefs.SetInt("RingCount6", ring);
            }
        }
        else if (stage == 7)
        {
            if (ring > PlayerPrefs.GetInt("RingCount7"))
            {
                PlayerPrefs.SetInt("RingCount7", ring);
            }
        }
        else if (stage == 8)
        {
            if (ring > PlayerPrefs.GetInt("RingCount8"))
            {
                PlayerPrefs.SetInt("RingCount8", ring);
            }
        }
        else if (stage == 9)
        {
            if (ring > PlayerPrefs.GetInt("RingCount9"))
            {
                PlayerPrefs.SetInt("RingCount9", ring);
            }
        }
        else if (stage == 10)
        {
            if (ring > PlayerPrefs.GetInt("RingCount10"))
            {
                PlayerPrefs.SetInt("RingCount10", ring);
            }
        }
        else if (stage == 11)
        {
            if (ring > PlayerPrefs.GetInt("RingCount11"))
            {
                PlayerPrefs.SetInt("RingCount11", ring);
            }
        }
        GameObject.Find("Clear Rings").GetComponent<Text>().text = ring.ToString() + "/" + Data.getMaxRing(stage) + " rings";
    }

    /// <summary>
    /// Requires at least one active touch, since it reads touch 0.
    /// </summary>
    void ResetTouch()
    {
        Touch touch = Input.GetTouch(0);
        startPos = touch.position;
        direction = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Creates the interstitial and starts loading it. The failure path shows it later only if
    /// IsLoaded reports true.
    /// </summary>
    void RequestInterstitial()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().
            AddTestDevice("YOUR_TEST_DEVICE_ID_1").
            AddTestDevice("YOUR_TEST_DEVICE_ID_2").
            Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }
}
