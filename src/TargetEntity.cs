/*
 * Handles the player reaching a target: the first time a collider tagged topPoint enters the
 * trigger, it spawns the next target higher up, scores the hit by distance, shows reward text and
 * fades itself out. Spawning also hands the new target to PlayerTest, briefly makes the player
 * kinematic and clears its Miss flag so the pending death check passes.
 */
using DG.Tweening;
using UnityEngine;

public class TargetEntity : MonoBehaviour
{
    public GameObject rewardText;
    bool isDie;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "topPoint"&&!isDie)
        {
            // Int Random.Range excludes the maximum: height 4 to 8, scale 28 to 49 and horizontal
            // offset -3 to 2; scale/10 is integer division, so the new target is 2, 3 or 4 units
            // in size.
            int hight = Random.Range(4, 9);
            int scale = Random.Range(28, 50);
            //HorizontalDis
            int HorizontalDis = Random.Range(-3, 3);
            // The new target keeps this x but uses HorizontalDis as an absolute z, not an offset
            // from this target.
            Vector3 pos = new Vector3(transform.position.x, transform.position.y+hight, HorizontalDis);
            CreateTargetEntity(pos,scale/10);

            //判断命中值
            float dis = (transform.position-other.transform.position).sqrMagnitude;
            // The effect spawns at x 0, at the player's height and z.
            Vector3 pos1 = new Vector3(0, other.transform.position.y, other.transform.position.z);
            Next(pos1, dis);
        }

    }
    void Next(Vector3 pos,float dis )
    {
       
        rewardText.SetActive(true);
        float s = transform.localScale.x;
        Debug.Log("TargetEntityDIS:"+dis);
        if (dis <= s * 0.35f)
        {
            Debug.LogError("命中靶心");
            rewardText.GetComponent<TextMesh>().text = "完美！+" + 20;
            rewardText.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f).OnComplete(() => { rewardText.transform.DOScale(new Vector3(0f, 0f, 0f), 0.8f); });
                 rewardText.transform.GetComponent<Renderer>().material.DOFade(1, 0.4f).OnComplete(()=> {
                     rewardText.transform.GetComponent<Renderer>().material.DOFade(0, 0.5f);
                                                          });
                 PlayerTest.Instance.storeReward += 20;
        }
        else if (dis <= s * 1f)
        {
            Debug.LogError("成功命中");
            rewardText.GetComponent<TextMesh>().text = "很棒！+" + 10;
            rewardText.GetComponent<TextMesh>().color = new Color32(132, 229, 156, 255);
            rewardText.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f).OnComplete(() => { rewardText.transform.DOScale(new Vector3(0f, 0f, 0f), 0.8f); });
            rewardText.transform.GetComponent<Renderer>().material.DOFade(1, 0.4f).OnComplete(() =>
            {
                rewardText.transform.GetComponent<Renderer>().material.DOFade(0, 0.3f);
            });
            PlayerTest.Instance.storeReward += 10;
        }
        Instantiate(Resources.Load("Prefabs/resPf") as GameObject, pos, Quaternion.identity);
        isDie = true;
        transform.GetComponent<Renderer>().material.DOFade(0, 1.5f).OnComplete( () =>
        {
            Destroy(gameObject);
        });




    }

   void CreateTargetEntity(Vector3 pos,int scale )
    {
        GameObject go= Instantiate(Resources.Load("Prefabs/TargetEntity") as GameObject, pos, Quaternion.Euler(new Vector3(0,90,0)));
        go.transform.localScale = new Vector3(scale, scale, scale);
        PlayerTest.Instance.targetEntity = go;
        PlayerTest.Instance.P_Rig();
        PlayerTest.Instance.Miss = false;
    }
}
