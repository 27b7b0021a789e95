/*
 * On each enable, waits one frame and then clears the cached bounding shape of the 2D confiner, if
 * the component exists.
 */
using System.Collections;
using Unity.Cinemachine;
using UnityEngine;

public class ConfinerCacheInit : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(InitConfiner());
    }

    private IEnumerator InitConfiner()
    {
        yield return null;
        GetComponent<CinemachineConfiner2D>()?.InvalidateBoundingShapeCache();
    }
}
