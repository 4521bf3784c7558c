/*
 * Colours, shows or hides every renderer listed in render together, so a multi-part arrow model
 * acts as one object.
 */
using UnityEngine;

//控制组合箭头的每一帧
public class ArrowModelControl : MonoBehaviour {
    public Renderer[] render;
    public Material mat;
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetColor(Color c)
    {
        for(int i = 0; i < render.Length; i++)
        {
            // Renderer.material gives each renderer its own material instance, so colouring one
            // arrow leaves the others alone.
            render[i].material.color = c;
        }
    }

    public void Show()
    {
        for (int i = 0; i < render.Length; i++)
        {
            render[i].enabled = true;
        }
    }

    public void Hide()
    {
        for (int i = 0; i < render.Length; i++)
        {
            render[i].enabled = false;
        }
    }
}
