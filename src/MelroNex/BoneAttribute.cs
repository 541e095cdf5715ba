/*
 * Serializable bundle of per-bone settings: a freeze flag, flags selecting individual attributes,
 * velocity scale or radius, a rotation-limit switch, and mass, stiffness, air friction, radius and
 * a rotation axis with a maximum angle.
 */
using UnityEngine;
using System;

namespace MelroNex
{
    //这是一个类，用于修改骨骼的属性，为了让每块骨骼的属性变得不一样，使用这个类来设置不同骨骼之间的差异。
    //例如：
    //首先，设置骨骼: hairRoot.setBoneAttribute("xxx", attribute); 使骨骼”xxx”受到影响
    //然后，修改attribute而不是hairRoot的属性。这样，”xxx”骨骼的属性就从hairRoot变成了attribute
    //attribute : 此属性的所有参数默认与hairRoot保持一致
    //在将其设置到hairRoot之前，你可以任意地改变它。

    //动力学骨骼叶片属性类
    [System.Serializable]
    public class BoneAttribute
    {
        //freezed = true 指定骨骼第一帧保持不变，并且不受这个骨骼动力学骨骼下的任何其他骨骼影响
        //hairRoot.getBoneAttribute(“boneName”).freezed = true
        public bool freezed = false;

        //useIndividualAttribute = true 使用此属性类的attribute
        public bool useIndividualAttribute = false;

        //指定不同骨骼的其他属性
        public bool useIndividualVelocityScale = false;
        public bool useIndividualRadius = false;
        public bool rotationLimit = false;

        //下列对应于dynamicalBone的属性类
        public Vector3 velocityScale = Vector3.one;

        /// <summary>
        /// A newly constructed instance starts with mass 1, stiffness 20, air friction 5 and radius
        /// 0.1, whatever bone it is later assigned to.
        /// </summary>
        public float mass = 1.0f;
        public float stiffness = 20.0f;
        public float airFriction = 5.0f;
        public float radius = 0.1f;

        //旋转限制轴
        public Vector3 rotationAxis = Vector3.zero;
        public float maxRotationAngle = 180;
    }
}
