/*
 * Plays a face as a flipbook: every 0.1 s it swaps the renderer's main texture for the next
 * numbered image loaded from Resources. The path is built from Faceimage, this object's name and
 * the expression name. Idle and talk presets set the frame count, the wait between cycles and an
 * optional talk duration.
 */
using UnityEngine;

public class Facemodle : MonoBehaviour
{
    //当前表情循环到的帧数
    public int currentIndex = 0;
    //当前表情的名字
    public string ExpressionName;
    //帧率
    float fps = 10.0f;
    public int Index;
    //语音时间
    public float PlayTime;
    //循环时间
    public float LoopTime;
    //计算循环时每一帧的时间
    float time = 0f;
    bool k = false;
    //当前表情的时间
    private float CurrentPlaytime = 0;
    //当前循环的时间
    private float CurrentLooptime = 0;
    
    private string Sex;
    // Use this for initialization
    void Start()
    {
        Sex = this.gameObject.name;
    }

    // Update is called once per frame
    void Update()
    {
        //当前时间+时间差值
        if (LoopTime != 0)
        {
            
            CurrentLooptime += Time.deltaTime;
        }
        // LoopTime 0 makes this true at once, so talk frames run back to back, while idle
        // (LoopTime 2) waits 2 s between cycles.
        if (CurrentLooptime >= LoopTime && currentIndex < Index)
        {
            //和说话时间进行对比
            if (PlayTime != 0)
            {
                CurrentPlaytime += Time.deltaTime;
            }
            //说话时间小于说话时间的时候继续说
            time += Time.deltaTime;
            // Idle trace: after the 2 s wait, frame 1 shows for 0.1 s, then the count reaches
            // Index 2, wraps to 0, loads frame 0 and restarts the wait.
            if (time >= 1.0f / fps)
            {
                currentIndex++;
                time = 0;
                if (currentIndex == Index && CurrentPlaytime <= PlayTime)
                {
                    Resources.UnloadUnusedAssets();
                    currentIndex = 0;
                    CurrentLooptime = 0;
                }
                // With PlayTime 0, CurrentPlaytime never grows, so this never fires and talk loops
                // until IdleFace or ResetFaceAnim.
                if (CurrentPlaytime > PlayTime)
                {
                    ResetFaceAnim();
                }
                this.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load("Faceimage/" + Sex + "/" + ExpressionName + "/" + currentIndex) as Texture;
            }

        }

    }
    //点一次则表情都会被重置一次
    public void ResetFaceAnim()
    {
        currentIndex = 0;
        time = 0;
        CurrentPlaytime = 0;
        CurrentLooptime = 0;
        PlayTime = 0;
        LoopTime = 2;
        ExpressionName = "idle";
        Index = 2;
        this.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load("Faceimage/" + Sex + "/" + ExpressionName + "/0") as Texture;
    }

    public void TalkFace(float time)
    {
        currentIndex = 0;
        ExpressionName = "talk";
        Index = 12;
        LoopTime = 0;
        if (time != 0)
        {
            PlayTime = time;
        }
        else
        {
            PlayTime = 0;
        }
    }

    /// <summary>
    /// Unlike ResetFaceAnim, leaves the timers and the shown texture as they are.
    /// </summary>
    public void IdleFace()
    {
        currentIndex = 0;
        PlayTime = 0;
        LoopTime = 2;
        ExpressionName = "idle";
        Index = 2;
    }
    
}
