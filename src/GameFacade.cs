/*
 * Empty MonoBehaviour; its Start and Update hooks do nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;
public class GameFacade : MonoBehaviour
{   

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
