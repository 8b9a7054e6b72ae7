/*
 * Sets each listed GameObject active or inactive according to its paired flag, skipping entries
 * whose target is unassigned.
 */
using System;
using UnityEngine;


public class TutorialFunctionGameObjectEnable : TutorialFunction
{
    [Serializable]
    class EnableObjectInfo
    {
        public GameObject targetObj;
        public bool enable;
    }

    [SerializeField]
    private EnableObjectInfo[] list;

    void Start()
    {

    }


    void Update()
    {

    }

    protected override void OnUpdateFunction()
    {
        for (int i = 0; i < list.Length; ++i )
        {
            if (list[i].targetObj == null)
                continue;

            list[i].targetObj.SetActive(list[i].enable);
        }
    }
}
