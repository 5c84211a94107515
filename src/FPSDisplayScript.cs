/*
 * Shows the frame time and frame rate in a Text on its own object while Consts.MetaInfo.debugFrame
 * is on. MainManager calls Start at once; the engine calls it again on the next frame, which only
 * repeats the same switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplayScript : MonoSingleton<FPSDisplayScript>
{
    private Text _lblFps;
    private float _deltaTime = 0f;

    protected override void Initialize()
    {
        _lblFps = gameObject.AddComponent<Text>();
    }

    public void Start()
    {
        enabled = Consts.MetaInfo.debugFrame;
        _lblFps.enabled = Consts.MetaInfo.debugFrame;
    }

    void Update()
    {
        // Smoothed over about ten frames.
        _deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;
        _lblFps.text = string.Format("{0:0.0} ms ({1:0.} fps)", _deltaTime * 1000f, 1f / _deltaTime);
    }
}
