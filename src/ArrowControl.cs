/*
 * Positions a chain of arrow objects along a route and animates a highlight over them. RefreshPos
 * poses the base and tail arrows under a parent and creates the pooled body arrows on first use.
 * It then records a facing vector, reparents the group to the camera and places one body arrow per
 * 2 units of route, using comm.naviInfo and comm.initDegree. Update keeps the group in front of
 * the camera at a spot that depends on camera pitch, and steps an orange highlight from the base
 * arrow along the body arrows.
 */
using UnityEngine;

//箭头控制
public class ArrowControl : MonoBehaviour {

    public CommInterface comm;
    public GameObject parent;
    public Camera cam;
    public GameObject baseArr;
    public GameObject tailArr;
    /// <summary>
    /// Pool of body arrows, filled with size clones of pref only when RefreshPos finds it null or
    /// empty, then reused and repositioned on later calls.
    /// </summary>
    public GameObject[] arrList;
    public Vector3 lookat;
    public int size;
    public GameObject pref;
    public Color orange;
    /// <summary>
    /// 0 highlights the base arrow and k highlights body arrow k-1, so the value cycles through
    /// arrList.Length + 1 states.
    /// </summary>
    int orangeIndex;
    float deltaTime;
    /// <summary>
    /// The base arrow is drawn at alpha 0.45 and body arrow i at 0.3 + 0.15 * (i + 2), capped at 1.
    /// </summary>
    float baseTrans = 0.3f;

    // Use this for initialization
    void Start () {
        orange = new Color(255.0f / 255, 179.0f / 255, 79.0f / 255, 1);
        tailArr.GetComponent<ArrowModelControl>().SetColor(new Color(1, 1, 1, 1));
    }
    
    //刷新位置
    public void RefreshPos()
    {
        // Resets the group's pose under the parent held by comm.arrControl; the base sits at the
        // group origin and the tail 200 units behind it on local Z.
        this.gameObject.transform.parent = comm.arrControl.parent.transform;
        this.gameObject.transform.localPosition = new Vector3(0, -20, 80);

        baseArr.transform.localPosition = new Vector3(0, 0, 0);
        tailArr.transform.localPosition = new Vector3(0, 0, -200);
        this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);



        //创建新的体
        if (arrList == null || arrList.Length == 0)
        {
            // Built once; size is read only on this first call.
            arrList = new GameObject[size];
            for(int i = 0; i < size; i++)
            {
                GameObject obj = Instantiate(pref);
                obj.name = "ARR" + i;
                obj.transform.parent = this.gameObject.transform;
                obj.transform.localScale = new Vector3(3, 3, 3);
                arrList[i] = obj;
            }
        }

        //父移动旋转，不影响方向
        lookat = baseArr.transform.position - tailArr.transform.position;

        lookat = lookat * 100 + baseArr.transform.position;
        // Assigning parent this way keeps the world pose, so the group stays put but from now on
        // follows the camera.
        transform.parent = cam.transform;
        print("1 " + arrList.Length);

        //隐藏所有body
        baseArr.GetComponent<ArrowModelControl>().Hide();
        tailArr.GetComponent<ArrowModelControl>().Hide();

        // Hiding everything first makes arrows left from an earlier, longer route disappear; only
        // arrows placed below are shown again.
        for (int i = 0; i < arrList.Length; i++)
        {
            arrList[i].GetComponent<ArrowModelControl>().Hide();
        }
             print("2 " + arrList.Length);

        if (comm.naviInfo != null)
        {
            //当前下标，一个一个放置箭头
            int index = 0;
            int indexPre = 0;
            float offset;
            Vector2 prePoint = new Vector2();
            Vector2 lastPos = new Vector2();

            if (comm.naviInfo.points.Count > 0)
            {
                baseArr.GetComponent<ArrowModelControl>().Show();
                tailArr.GetComponent<ArrowModelControl>().Show();
            }

            for (int j = 0; j < comm.naviInfo.points.Count; j++)
            {
                //计算向量
                float angle = (comm.naviInfo.points[j].deg + comm.initDegree) * Mathf.PI / 180;
                // Converts polar to planar, with the bearing deg + initDegree in radians and dist
                // as the radius: deg 0, initDegree 0 and dist 5 give mayPos (5, 0).
                float posX = Mathf.Cos(angle) * comm.naviInfo.points[j].dist;
                float posY = Mathf.Sin(angle) * comm.naviInfo.points[j].dist;
                Vector2 mayPos = new Vector2(posX, posY);

                float deltaDist = (mayPos - lastPos).magnitude;

                //累加到每个圆心距离2米
                while (deltaDist > 2 && index < arrList.Length)
                {
                    deltaDist -= 2;
                    // Arrows in one leg sit 200 local units apart, counted from prePoint. For
                    // mayPos (5, 0) from the origin: deltaDist 5 places (200, 0), then 3 places
                    // (400, 0), and the remaining 1 is not above 2. Placement stops early once
                    // arrList is full.
                    offset = (index - indexPre + 1) * 200 ;
                    Vector2 center = (mayPos-lastPos).normalized * offset + prePoint;
                    arrList[index].transform.localPosition = new Vector3(center.x, 0, center.y);

                    //方向朝前
                    Vector3 dir = arrList[index].transform.localPosition - new Vector3(prePoint.x, 0, prePoint.y);
                    arrList[index].transform.forward = dir;
                    arrList[index].transform.localEulerAngles = new Vector3(arrList[index].transform.localEulerAngles.x + 90f, arrList[index].transform.localEulerAngles.y + 90, 0);

                    arrList[index].GetComponent<ArrowModelControl>().Show();
                    index++;
                }
                print(deltaDist + "," + index + "," + arrList.Length);

                //距离不足两米
                if (index > 0)
                    prePoint = new Vector2(arrList[index - 1].transform.localPosition.x, arrList[index - 1].transform.localPosition.z);
                // The next leg counts offsets afresh from here and from prePoint, the last placed
                // arrow (the origin until one exists), so legs chain end to end.
                indexPre = index;
                lastPos = mayPos;

                //末尾移动，对准最近的圆
                if (j == 0 && index > 0)
                {
                    // Runs only after the first leg. newDir runs from the newest arrow to the
                    // base, so facing -newDir turns base and tail toward that arrow. The tail goes
                    // to the mirror of the first arrow's position through the group origin.
                    Vector3 newDir = baseArr.transform.position - arrList[index - 1].transform.position;
                    newDir.Normalize();

                    tailArr.transform.localPosition = - arrList[0].transform.localPosition;
                    tailArr.transform.forward = -newDir;
                    tailArr.transform.localEulerAngles = new Vector3(tailArr.transform.localEulerAngles.x + 90f, tailArr.transform.localEulerAngles.y + 90, 0);

                    baseArr.transform.forward = -newDir;
                    baseArr.transform.localEulerAngles = new Vector3(baseArr.transform.localEulerAngles.x + 90f, baseArr.transform.localEulerAngles.y + 90, 0);
                    
                }
            }
        }
    }
    

	// Update is called once per frame
	void Update () {

        if (deltaTime > 0.07)
        {
            deltaTime = 0;
            orangeIndex = (orangeIndex + 1) % (arrList.Length + 1);
        }
        else
        {
            deltaTime += Time.deltaTime;
        }

        gameObject.transform.forward = lookat;
        // Distance ahead is 60 + 30 * sin(pitch), and height is a third of that below: pitch 0
        // gives (0, -20, 60) and pitch 30 gives (0, -25, 75). Euler X runs 0..360, so 330 gives
        // (0, -15, 45).
        gameObject.transform.localPosition = new Vector3(0, -(60 + 30 * Mathf.Sin(this.cam.transform.eulerAngles.x / 180 * Mathf.PI)) / 3, 60 + 30 * Mathf.Sin(this.cam.transform.eulerAngles.x / 180 * Mathf.PI));

        if (orangeIndex == 0)
        {
            baseArr.GetComponent<ArrowModelControl>().SetColor(new Color(orange.r,orange.g,orange.b, baseTrans + 0.15f));
        }
        else
        {
            baseArr.GetComponent<ArrowModelControl>().SetColor(new Color(1, 1, 1, baseTrans + 0.15f));
        }

        for (int i = 0; i < arrList.Length; i++)
        {
            // i = 0 gives 0.6, i = 1 gives 0.75, i = 2 gives 0.9, and any i from 3 up is clamped
            // to 1.
            float alfa = baseTrans + 0.15f * (i + 2);
            if (alfa > 1)
            {
                alfa = 1;
            }
            if (orangeIndex - 1 == i)
            {
                arrList[i].GetComponent<ArrowModelControl>().SetColor(new Color(orange.r, orange.g, orange.b, alfa));
            }
            else
            {
                arrList[i].GetComponent<ArrowModelControl>().SetColor(new Color(1, 1, 1, alfa));
            }
        }
    }
}
