/*
 * Rebuilds the list of place entries from comm.localList each time RefreshView is called. The
 * previous entries under listObj are destroyed first. Then one pref clone per place is parented
 * there, given the CommInterface and filled through its LabelControl, in the order of
 * localList.data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//目标地址列表
public class LocationListControl : MonoBehaviour {

    public CommInterface comm;
    public List<GameObject> objList;
    public GameObject pref;
    public GameObject listObj;

    // Use this for initialization
    void Start () {
        objList = new List<GameObject>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /* 刷新界面 */
    public void RefreshView(CommInterface comm)
    {
        this.comm = comm;

        //清空上一次产生的
        Transform[] pre = listObj.GetComponentsInChildren<Transform>();
        for(int i = 0; i < pre.Length; i++)
        {
            // GetComponentsInChildren includes listObj's own Transform, which must survive.
            if (pre[i].gameObject != listObj)
                Destroy(pre[i].gameObject);
        }
        objList.Clear();

        if (comm.localList.data != null)
        {
            //创建每一块
            for (int i = 0; i < comm.localList.data.Count; i++)
            {
                MyLocationInfo info = comm.localList.data[i];
                GameObject obj = Instantiate(pref);
                obj.transform.parent = listObj.transform;
                obj.name = info.id + " " + info.name;
                // Assigning parent keeps world scale, so scale is reset to 1 relative to the list.
                obj.transform.localScale = new Vector3(1, 1, 1);

                //更新属性
                LabelControl ctrl = obj.GetComponent<LabelControl>();
                ctrl.comm = comm;
                ctrl.RefreshView(info);

                //加入列表
                objList.Add(obj);
            }
        }
    }
}
