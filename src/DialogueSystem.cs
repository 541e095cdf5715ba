using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// DialogueSystem
/// </summary>
public class DialogueSystem : MonoBehaviour
{
    static DialogueSystem _instance = null;

    public GameObject dialoguePanel;
    public Text nameText;
    public Text dialogueText;

    string[] strs;
    string[] nameStrs;
    AudioClip[] auds;
    AudioSource audioSource;
    int index;
    bool isTalking;
    bool isEnd;

    /// <summary>
    /// Looks up the object named "DialogueSystem" on first use and caches its component.
    /// </summary>
    public static DialogueSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find("DialogueSystem");
                if (go == null)
                {
                    return null;
                }
                _instance = go.GetComponent<DialogueSystem>();

            }
            return _instance;
        }

    }

    public void AddNewDialogue(string[] strs, AudioClip[] auds, AudioSource audioSource, string[] nameStrs)
    {
        this.strs = strs;
        this.auds = auds;
        this.audioSource = audioSource;
        this.nameStrs = nameStrs;
    }

    public void CreatDialogue()
    {
        index = 0;
        isTalking = true;
        dialoguePanel.SetActive(true);
        ShowLine();
    }

    void ShowLine()
    {
        nameText.text = nameStrs[index];
        dialogueText.text = strs[index];
        audioSource.clip = auds[index];
        audioSource.Play();
    }

    void Update()
    {
        // A click (the button released) moves on; after the last line the dialogue closes.
        if (isTalking && Input.GetMouseButtonUp(0))
        {
            index++;
            if (index < strs.Length)
            {
                ShowLine();
            }
            else
            {
                isTalking = false;
                isEnd = true;
                dialoguePanel.SetActive(false);
            }
        }
    }

    void LateUpdate()
    {
        // Input comes back after this frame, so the closing click is not taken as a jump.
        if (isEnd)
        {
            isEnd = false;
            PlayerTest.Instance.canCol = true;
        }
    }
}
