/*
 * Start and Update are empty, so attaching this does nothing.
 */
using UnityEngine;

public class UIDisappearScale : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
