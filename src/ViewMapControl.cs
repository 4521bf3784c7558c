/*
 * Builds the 3D place markers around the camera: RefreshView replaces the children of map with one
 * pref per entry of comm.localList.data, each given its info, the camera and this control. Taps
 * come back through SelectPlan, which highlights a place on the first tap and opens its info on a
 * second; showSelectOnly and showAll hide or restore markers around navigation. planeObjList keeps
 * the markers in data order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewMapControl : MonoBehaviour
{
    public CommInterface comm;
    public List<GameObject> planeObjList;
    public GameObject map;
    public GameObject pref;
    public GameObject cam;
    public MyLocationInfo selectInfo;
    public GameObject playui;
    public float RangeReal = 3000;
    public float RangeMap = 3000;
    // Use this for initialization
    void Start ()
    {
        planeObjList = new List<GameObject>();
        selectInfo = null;
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void showSelectOnly()
    {
        for(int i =0;i<planeObjList.Count;i++)
        {
            var pc = planeObjList[i].GetComponent<ViewPlanControl>();
            // Matching is by name, so places sharing a name all stay visible; selectInfo must be
            // set.
            if(pc.info.name == selectInfo.name)
            {
                planeObjList[i].SetActive(true);
            }
            else
            {
                planeObjList[i].SetActive(false);
            }
        }
    }
    public void showAll()
    {
        for (int i = 0; i < planeObjList.Count; i++)
        {
            planeObjList[i].SetActive(true);
        }
    }
    public void SelectPlan(MyLocationInfo info)
    {
        if(info != null)
            print(info.name);//debug
        for (int i = 0; i < planeObjList.Count; i++)
        {
            var pc = planeObjList[i].GetComponent<ViewPlanControl>();
            if (info != null)
            {
                if (pc.info.name == info.name)
                {
                    // Reference comparison: a second tap on the already selected place opens its
                    // info instead of reselecting it.
                    if(selectInfo == pc.info )
                    {
                        comm.OpenInfo(info.id);
                     
                       
                    }
                    else                    
                    {
                        selectInfo = pc.info;
                        pc.SetSelect(true);
                    }
                }
                else
                {
                    pc.SetSelect(false);
                }
            }
            else
            {
                // A null info clears every highlight but leaves selectInfo as it was.
                pc.SetSelect(false);
            }
        }
    }
    public void RefreshView(CommInterface comm)
    {
        this.comm = comm;
        // map's own Transform is in the result, so it is kept while its children are destroyed.
        var child = map.GetComponentsInChildren<Transform>();
        for(int i =0;i<child.Length;i++)
        {
            if(child[i].gameObject != map)
            {
                Destroy(child[i].gameObject);
            }
        }
        planeObjList.Clear();
        if (comm.localList.data != null)
        {
            // nearest holds the smallest distance above zero. The nearest point therefore sits at
            // this object's z, and the others scale out from it; a point at zero sits at the centre.
            // With z 10 and nearest 200, a 600 point lands 30 out.
            float nearest = float.MaxValue;
            for (int i=0;i< comm.localList.data.Count;i++)
            {
                // If no distance is above zero, nearest stays float.MaxValue and every marker sits
                // near the centre.
                if (comm.localList.data[i].distance > 0 && comm.localList.data[i].distance < nearest)
                    nearest = comm.localList.data[i].distance;
            }
            for (int i=0;i< comm.localList.data.Count ; i++)
            {
                var info = comm.localList.data[i];
                GameObject game = Instantiate(pref);

                //place
                game.transform.parent = map.transform;
                //真實距離轉換成MAP距離；
                float realdist = info.distance;
                realdist = this.gameObject.transform.position.z * (realdist / nearest);
                //圓心的方向
                float deg = (info.deg + comm.initDegree) * Mathf.PI / 180.0f;
                //以圓心為原則轉換為平面座標
                float posX = Mathf.Cos(deg) * realdist;
                float posY = Mathf.Sin(deg) * realdist;
                game.transform.localScale = new Vector3(1,1,1);
                game.name = info.id + " " + info.name+" "+ realdist + "," + info.deg;
                // Twice the angle whose tangent is 259/1200, in degrees: about 24.4. Consecutive
                // entries whose deg differ by less than this are lifted to avoid overlap.
                float showDiffDeg = Mathf.Atan2(259,1200)* 2.0f * 180.0f/Mathf.PI; float removeY = 0;
                if (i>0 && Mathf.Abs(comm.localList.data[i].deg -comm.localList.data[i-1].deg) < showDiffDeg)
                {
                    // planeObjList[i - 1] is the previous entry's marker, because one marker is
                    // added per loop.
                    float preRealdist = this.gameObject.transform.position.z * (comm.localList.data[i-1].distance / nearest);
                    float findY = (preRealdist > 0 ? planeObjList[i - 1].transform.localPosition.y *120.0f / preRealdist : 0) +100;
                    // The height-to-distance ratio grows by 100/120 over the previous marker's,
                    // then scales by this distance. With the previous marker at y 0 and this one
                    // 30 out, findY is 100 and removeY is 25.
                    removeY = findY * realdist / 120.0f;
                }
                // The polar result is set in world space on the XZ plane, then y is replaced in
                // local space with removeY.
                game.transform.position = new Vector3(posX,0, posY);
                game.transform.localPosition = new Vector3(game.transform.localPosition.x, removeY, game.transform.localPosition.z);
                var pc = game.GetComponent<ViewPlanControl>();
                //info
                pc.SetMap(this);
                pc.SetCam(cam);
                pc.RefreshView(info);

                planeObjList.Add(game);
            }
        }
    }

}
