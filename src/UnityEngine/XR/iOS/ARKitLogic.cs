/*
 * AR placement controller built on ARCtrl. Until a model exists, a new tap that is not over UI
 * moves effectPlane, the effect spot, to the focus square when it has found a surface, or to a
 * raycast hit on CreateLay once plane anchors exist, then hides the focus square. While
 * effectPlane is shown, CreateModUI is shown as well. CreateMod loads the model under OBJ at that
 * spot, plays smoke and scales it in. clearobj undoes all of this, and ToMain clears before
 * leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.iOS;
namespace UnityEngine.XR.iOS
{
    public class ARKitLogic : ARCtrl
    {
        public GameObject cam;
        public FocusSquare hit;

        public UnityARAnchorManager unityARAnchorManager;
        public GameObject ARkitPlane;
        public GameObject effectPlane;
        public LayerMask CreateLay;
        public bool isCreatOBJ;        //判断是否创建模型
        public GameObject OBJ;         //创建的模型父物体
        public ParticleSystem smokeEffect;  //烟雾特效

        public GameObject ARUI;
        public GameObject CreateModUI;
        public Text Tiptext;


        // Use this for initialization
        void Start()
        {
            // Everything stays hidden until a spot is chosen. The anchor manager must exist before
            // Update, which queries it every frame.
            OBJ.SetActive(false);
            isCreatOBJ = false;
            ARUI.SetActive(false);
            Tiptext.gameObject.SetActive(true);
            unityARAnchorManager = new UnityARAnchorManager(); //初始化锚点管理类
            UnityARUtility.InitializePlanePrefab(ARkitPlane); //初始化视觉平面类
        }

        
        // Update is called once per frame
        void Update()
        {
            //判断没有创建对象且对象没有放置，可以选择特效发射点
            if ((Input.touchCount > 0) && (isCreatOBJ == false)) 
            {
                // It acts only on the frame a touch begins, so a held finger does not keep moving
                // the spot.
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    //当前触摸没有在UI上
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {

                        Debug.Log("当前没有触摸在UI上");

                        if(hit.SquareState == FocusSquare.FocusState.Found)
                        {
                            Tiptext.gameObject.SetActive(false);
                            effectPlane.SetActive(true);
                            effectPlane.transform.position = hit.foundSquare.transform.position;
                            closeFocusSquare();
                        }

                    }
                    else
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                }
            }

            //找到锚点如果没有创建对象且对象没有放置，可以选择特效发射点
            if ((unityARAnchorManager.GetCurrentPlaneAnchors().Count > 0) && (Input.touchCount > 0)
                && (isCreatOBJ == false))    //找到平面锚点
            {

                //获取当前触摸
                Touch touch = Input.GetTouch(0);
                //发射射线
                Ray pointRay = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                //检测用户是否在屏幕上点击
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    //当前触摸没有在UI上
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {

                        Debug.Log("当前没有触摸在UI上");
                        //检测当前是否发射射线到平面锚点上
                        if (Physics.Raycast(pointRay, out hit, 10000, CreateLay))
                        {
                            Tiptext.gameObject.SetActive(false);
                            effectPlane.SetActive(true);
                            effectPlane.transform.position = hit.point;
                            closeFocusSquare();
                        }
                    }
                    else
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                }
            }

            //如果物体被激活
            if (Input.touchCount > 0 && OBJ.activeInHierarchy)
            {
                Touch touch = Input.GetTouch(0);
                Vector2 delta = touch.deltaPosition;
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
                {
                    // Horizontal drag turns OBJ about its own up axis by -0.5 degrees per pixel,
                    // so a 40-pixel swipe right gives -20 degrees.
                    OBJ.transform.Rotate(Vector3.up * delta.x * (-0.5f), Space.Self);
                }
            }
            //判断是否找到特效面板
            if (effectPlane.activeSelf)
            {
                CreateModUI.SetActive(true);
            }
            else
            {
                CreateModUI.SetActive(false);
            }
            // The first prompt is used when any plane anchor exists or the focus square has found
            // a surface; otherwise the second.
            if(unityARAnchorManager.GetCurrentPlaneAnchors().Count > 0 || hit.SquareState == FocusSquare.FocusState.Found)
            {
                Tiptext.text = "好像找到入口了，点击屏幕打开吧~";
            }
            else
            {
                Tiptext.text = "扫描屏幕，寻找异次元入口吧~";
            }
        }


        public void CreateMod()
        {
            // Setting the flag stops both tap-placement paths in Update.
            isCreatOBJ = true;
            ARUI.SetActive(true);
            effectPlane.SetActive(false);

            // The inherited LoadModel fills Player, which the lines below need.
            LoadModel();
            Player.transform.parent = OBJ.transform;
            Player.transform.localPosition = new Vector3(0, 1.47f, 0);
            Player.transform.localEulerAngles = new Vector3(0, 0, 0);
            Player.transform.localScale = new Vector3(10, 10, 10);
            OBJ.SetActive(true);

            smokeEffect.gameObject.transform.position = effectPlane.transform.position;
            smokeEffect.Play();
            // OBJ grows from zero to 0.5 over 1.5 seconds, so the model's scale of 10 ends up at 5
            // overall.
            OBJ.transform.localScale = new Vector3(0, 0, 0);
            iTween.ScaleTo(OBJ, new Vector3(0.5f, 0.5f, 0.5f), 1.5f);

            OBJ.transform.position = effectPlane.transform.position;
            // OBJ aims at this object's position dropped to y 0, then keeps only the yaw so it
            // stays upright.
            OBJ.transform.LookAt(new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z));
            OBJ.transform.eulerAngles = new Vector3(0, OBJ.transform.eulerAngles.y, 0);
        }

        public void clearobj()
        {
            Destroy(Player);
            ARUI.SetActive(false);
            OBJ.SetActive(false);
            isCreatOBJ = false;
            effectPlane.SetActive(false);
            Tiptext.gameObject.SetActive(true);
            openFocusSquare();
            // The model is destroyed and the UI is back at the scanning state before comm is told
            // to reset.
            comm.ResetModel();
        }

        public void openFocusSquare()
        {
            // Enabling the FocusSquare component resumes its own updating, along with showing both
            // square objects.
            hit.enabled = true;
            hit.findingSquare.SetActive(true);
            hit.foundSquare.SetActive(true);
        }

        public void closeFocusSquare()
        {
            hit.enabled = false;
            hit.findingSquare.SetActive(false);
            hit.foundSquare.SetActive(false);
            hit.foundtext.SetActive(false);
        }

        /// <summary>
        /// This hides ARCtrl.ToMain and clears the placed model first. comm.ResetModel therefore
        /// runs twice, once here and once in the base method.
        /// </summary>
        public new void ToMain()
        {
            clearobj();
            base.ToMain();
        }

    }
}
