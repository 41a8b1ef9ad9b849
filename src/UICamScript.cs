using UnityEngine;

public class UICamScript : MonoBehaviour {
    public Camera m_camera;
    public GameObject m_canvas;
    
    //Ratio is the size of the camera and the resolution of the UIcanvas at start.
    public float m_camSizeRef = 400;
    public Vector2 m_camRectRef = new Vector2(1280, 800);

    void Start ()
    {
        // The canvas is sized to the screen in pixels, and the orthographic size is then scaled to
        // match.
        ResizeCanvas();
        ResizeCam();
	}

    private void ResizeCanvas()
    {
        UIFitter.SetWidth(ref m_canvas, Screen.width);
        UIFitter.SetHeight(ref m_canvas, Screen.height);
    }
    private void ResizeCam()
    {
        //CameraTechnique to make the rect of the cam always coincide with the rect of the UI CANVAS.
        //based on Height ( if on phone, Width) worked better.

        float heightZoomOut = Screen.height / m_camRectRef[1];
        float resizeCamSize = heightZoomOut * m_camSizeRef;

        m_camera.orthographicSize = resizeCamSize;

    }
}
