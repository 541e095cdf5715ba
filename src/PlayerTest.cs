/*
 * Runs the player's charge-and-jump loop. Holding the left button grows upForceMf and shows it on
 * a slider; release calls AutoUp, which triggers the jump animation, pushes the body up by the
 * charge and forward toward targetEntity, and schedules Insert 0.5 s later. Insert ends the jump,
 * and 0.3 s after that DiePD shows the death panel unless TargetEntity has cleared Miss on a hit.
 * Climbing to diaHight once halts input and starts a dialogue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// PlayerTest
/// </summary>
public class PlayerTest : MonoBehaviour
{
    static PlayerTest _instance = null;
    public PlayerData playerData;

    public GameObject targetEntity;
    /// <summary>
    /// Insert clears it and CanUpS restores it 0.2 s later, so a release inside that window applies
    /// no force.
    /// </summary>
    private bool CanUp = true;

    PlayerState playerState = PlayerState.idle;
    Rigidbody playerRig;
    Animator playerAni;
    public ParticleSystem ps;

    AnimatorStateInfo animatorInfo;//获取Animator状态

    public float upForce;//向上力
    /// <summary>
    /// Charge in seconds held; it grows while the button is down, resets to 0 on release and
    /// multiplies upForce.
    /// </summary>
    public float upForceMf;//forceScale向上力缩放系数

    /// <summary>
    /// Audio
    /// </summary>
    public float playerEffectTime;
    public AudioClip[] storeAudio;
    public AudioClip[] playerAudio;
    public AudioClip xuliAudio;
    AudioSource audioSource;


    /// <summary>
    /// 游戏流程
    /// </summary>
    public Slider slider;//蓄力Slider
    public Text storeRewardText;
    public Text hightText;
    public int storeReward;

    public GameObject diePanel;
    public bool canCol = true;
    public string[] strs;
    public string[] nameStrs;
    public AudioClip[] auds;
    public AudioSource talkaudioSource;
    public int diaHight;
    public bool hasdiaHight;

    public GameObject rewardEntity;

    /// <summary>
    /// Set on each jump; TargetEntity clears it on a hit.
    /// </summary>
    public bool Miss;
    bool isDie;

    public static PlayerTest Instance

    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find("Player");
                if (go == null)
                {
                    return null;
                }
                _instance = go.GetComponent<PlayerTest>();

            }
            return _instance;
        }

    }


    public void Init()
    {

    }
    void Start()
    {
        playerRig = transform.GetComponent<Rigidbody>();
        playerAni = transform.GetComponent<Animator>();

        audioSource = transform.GetComponent<AudioSource>();


        slider.transform.gameObject.SetActive(false);
    }


    void Update()
    {
       if(!isDie&&canCol)
        {
            AutomaticMode();
        }
        hightText.text = transform.position.y.ToString("F1");
        // hasdiaHight makes this fire once; RolePause also clears canCol, which stops
        // AutomaticMode from running.
        if (transform.position.y >= diaHight&& !hasdiaHight)
        {
            RolePause();
            hasdiaHight = true;
        }

    }


    /// <summary>
    /// Manual variant: a press during a jump lands it at once via Insert, and release calls Up,
    /// which schedules no Insert.
    /// </summary>
    void ActiveControlMode()
    {
        storeRewardText.text = storeReward.ToString();
        if (Input.GetMouseButtonDown(0))
        {
            if(playerState==PlayerState.jump)
            {
                Insert();
            }

            slider.transform.gameObject.SetActive(true);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if(CanUp)
            {
                Up();
            }
        
            upForceMf = 0;
            slider.transform.gameObject.SetActive(false);
        }
        if (Input.GetMouseButton(0))
        {

            if (upForceMf <= 3)
            {
                upForceMf += Time.deltaTime;
            }

            slider.value=upForceMf;
        }



    }
    void AutomaticMode()
    {
        storeRewardText.text = storeReward.ToString();

        if (Input.GetMouseButtonDown(0))
        {
            slider.transform.gameObject.SetActive(true);
            audioSource.clip = xuliAudio;
            audioSource.Play();
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (CanUp)
            {
                AutoUp();
            }
            upForceMf = 0;
            slider.transform.gameObject.SetActive(false);
        }
        if (Input.GetMouseButton(0))
        {

            // The check precedes the add, so the charge can pass 3 by one frame, e.g. 2.99 + 0.02
            // = 3.01.
            if (upForceMf <= 3)
            {
                upForceMf += Time.deltaTime;
            }

            slider.value = upForceMf;
        }

    }

    public void AutoUp()
    {

        Miss = true;
        playerState = PlayerState.jump;
        // Animation speed is the inverse of the charge, e.g. a 2 s hold gives 0.5, set only if
        // layer 0 already reports JumpStart.
        float s = 1 / upForceMf;

        playerAni.SetTrigger("Jump");
        animatorInfo = playerAni.GetCurrentAnimatorStateInfo(0);

        if (animatorInfo.IsName("JumpStart"))
        {
            playerAni.speed = s;
        }
       
       

        Debug.Log("PlayerAddForceUP:" + upForce);

        UpAddForce();
        // The length check keeps an empty array from being indexed; int Random.Range excludes its
        // upper bound, so every index from 0 to Length-1 can be picked.
        if (playerAudio.Length != 0)
        {
          
            audioSource.clip = playerAudio[Random.Range(0, playerAudio.Length)];
            audioSource.Play();
        }

        Invoke("Insert", 0.5f);


    }

    public void Up()
    {
       
        Miss = true;
        playerState = PlayerState.jump;
        float s = 1 / upForceMf;
       
        playerAni.SetTrigger("Jump");
        animatorInfo = playerAni.GetCurrentAnimatorStateInfo(0);

        if (animatorInfo.IsName("JumpStart"))
        {
            playerAni.speed = s;
        }
       

        Debug.Log("PlayerAddForceUP:" + upForce);
        UpAddForce();
        if(playerAudio.Length!=0)
        {
         
            audioSource.clip = playerAudio[Random.Range(0, playerAudio.Length)];
            audioSource.Play();
        }
    
    }

    /// <summary>
    ///  Up的重构
    /// </summary>
    public void UpAddForce()
    {
        // Forward force is the target's z gap over its height gap times the vertical force, aiming
        // the push at the target: a target 2 ahead and 4 above with vertical force 300 gives 150
        // forward.
        float forceX = (targetEntity.transform.position.z - transform.position.z) / (targetEntity.transform.position.y - transform.position.y) * (upForce * upForceMf);

        Debug.Log("PlayerAddForceX~~~:" + forceX);
        playerRig.AddForce(new Vector3(0, (upForce * upForceMf), forceX));
    }

    public void Down()
    {


    }


    public void Insert()
    {
        // The particle effect, the re-enable and the miss check then follow at playerEffectTime,
        // 0.2 s and 0.3 s.
        CanUp = false;
        Debug.Log("PlayerInsert:");
        playerAni.SetTrigger("EndJump");
        playerState = PlayerState.idle;
        Invoke("PlayerEffect", playerEffectTime);
        Invoke("CanUpS", 0.2f);
        Invoke("DiePD", 0.3f);

    }

    public void CanUpS()
    {
        CanUp = true;
    }
    /// <summary>
    /// 出现粒子和声音
    /// </summary>
    public void PlayerEffect()
    {
        ps.Play();
        ps.transform.gameObject.GetComponent<AudioSource>().clip = storeAudio[Random.Range(0, storeAudio.Length)];
        ps.transform.gameObject.GetComponent<AudioSource>().Play();

    }

    /// <summary>
    /// 因为Unity的物理引擎使用的是牛顿物理，当此刚体设置为Kinemtical时会不生效，所以要做一下改变使物理规则能正常启用,
    /// 如果直接使用将Isdinematic设为False会反而受回弹力影响向上生硬的回去
    /// </summary>
    public void P_Rig()
    {
        playerRig.isKinematic = true;
        Invoke("S_Rig", 0.1f);
      
    }

    public void S_Rig()
    {
        playerRig.isKinematic = false;
    }

    void DiePD()
    {
        // In AutomaticMode this runs 0.8 s after the jump began, so a target hit within that time
        // has already cleared Miss.
        Debug.Log("MissBOOL:" + Miss.ToString());
        if (Miss)
        {
            isDie = true;
            diePanel.SetActive(true);
        }
    }

    public void BeReborn()
    {

        isDie = false;
        diePanel.SetActive(false);
        SceneManager.LoadScene("Game");


    }
    void RolePause()
    {
        canCol = false;
        Interact();
    }
    void Interact()
    {
        // Passes the lines, clips, audio source and speaker names to the DialogueSystem singleton
        // before creating the dialogue.
        DialogueSystem.Instance.AddNewDialogue(strs,auds,talkaudioSource,nameStrs);
        DialogueSystem.Instance.CreatDialogue();
    }
}
