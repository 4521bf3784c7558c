/*
 * Draws a flat radar: RefreshRadar takes the list held by comm, removes the previous markers under
 * map and places one copy of pref per entry at a polar position given by that entry's distance and
 * bearing. localObjList holds the markers of the latest refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadarControl : MonoBehaviour
{
    public CommInterface comm;
    public List<GameObject> localObjList;
    public GameObject map;
    public GameObject pref;
    public float RangeReal = 3000;
    public float RangeMap = 63;
	// Use this for initialization
	void Start ()
    {
        localObjList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void RefreshRadar(CommInterface comm)
    {
        this.comm = comm;
        // The result includes map's own Transform, so the loop skips it; Destroy takes effect at
        // the end of the frame.
        var child = map.GetComponentsInChildren<Transform>();
        for(int i =0;i<child.Length;i++)
        {
            if(child[i].gameObject != map)
            {
                Destroy(child[i].gameObject);
            }
        }
        localObjList.Clear();
        if (comm.localList.data != null)
        {
            for (int i = 0; i < comm.localList.data.Count; i++)
            {
                var info = comm.localList.data[i];
                GameObject game = Instantiate(pref);
                game.transform.parent = map.transform;
                game.name = info.id + " " + info.name;
                //真實距離轉換成MAP距離；
                float realdist;
                // Distances beyond RangeReal are clamped, so far points sit on the rim: with the
                // defaults, 1500 maps to 31.5 and 5000 to 63.
                if (info.distance > RangeReal)
                    realdist = RangeReal;
                else
                    realdist = info.distance;
                realdist = (realdist / RangeReal) * RangeMap;
                //圓心的方向
                float deg = (info.deg + comm.initDegree) * Mathf.PI / 180.0f;
                //以圓心為原則轉換為平面座標
                float posX = Mathf.Cos(deg) * realdist;
                float posY = Mathf.Sin(deg) * realdist;
                game.transform.localPosition = new Vector3(posX, posY,0);
                localObjList.Add(game);

            }
        }
    }
}
