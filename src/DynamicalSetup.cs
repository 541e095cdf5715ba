/*
 * Builds a hair dynamics setup on the first Update, guarded by the manager still being null so it
 * runs once. It adds a PhysicalBoneManager here and a PhysicalBone to the object tagged HairTest,
 * registers that root with the manager, then sets its stiffness, air friction and radius. The bone
 * named hairPlait_L gets a frozen attribute, a fresh one being created if none exists. A sphere
 * collider on the Sphere-tagged object is registered as a global collider, and a wind zone
 * component goes onto the Wind-tagged object.
 */
using UnityEngine;

public class DynamicalSetup : MonoBehaviour
{
    private MelroNex.PhysicalBoneManager manager; //动力学控制器
    private MelroNex.PhysicalBone hairRoot;

    private MelroNex.BoneAttribute attribute;

    //球形碰撞体
    private GameObject sphere;
    private SphereCollider sphereCollider;

    //风域
    private GameObject wind;

    //碰撞体控制器
    private MelroNex.PhysicalBoneCollider spherePhyCollider;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (manager == null)
        {

            //物理控制器初始化
            manager = gameObject.AddComponent<MelroNex.PhysicalBoneManager>();
            hairRoot = GameObject.FindGameObjectWithTag("HairTest").AddComponent<MelroNex.PhysicalBone>();

            hairRoot.Initialize();//这一步初始化骨骼信息，设置骨骼后一定要调用这个方法
            manager.addBoneRoot(hairRoot);//加入监视的动力学骨骼

            hairRoot.stiffness = 10;
            hairRoot.airFriction = 14;
            hairRoot.radius = 0.04f;

            //关键骨骼“hairPlait_L”不受影响
            attribute = hairRoot.getBoneAttribute("hairPlait_L");
            if (attribute == null)
                attribute = new MelroNex.BoneAttribute();
            attribute.freezed = true;
            hairRoot.setBoneAttribute("hairPlait_L", attribute);

            //球形碰撞体初始化
            sphere = GameObject.FindGameObjectWithTag("Sphere");

            sphereCollider = sphere.AddComponent<SphereCollider>();
            sphereCollider.radius = 0.5f;

            //碰撞体控制器初始化
            spherePhyCollider = sphere.AddComponent<MelroNex.PhysicalBoneCollider>();

            manager.addGlobalCollider(spherePhyCollider);//加入全球碰撞体管理

            //风域初始化
            wind = GameObject.FindGameObjectWithTag("Wind");

            wind.AddComponent<MelroNex.PhysicalBoneWindZone>();
        }
    }

}
