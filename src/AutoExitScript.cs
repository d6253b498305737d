using System.Collections;
using UnityEngine;

public class AutoExitScript : MonoBehaviour
{
    public float exitDelay = 3f;
    
    void Start()
    {
        StartCoroutine(Exit());
    }

    private IEnumerator Exit()
    {
        yield return RenriMexUtils.WaitRealtime(exitDelay);
        #if UNITY_EDITOR
        Debug.Break();
        #else
        Application.Quit();
        #endif
    }
}
