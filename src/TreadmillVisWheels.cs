/*
 * Spins five named wheel children about their local x axis at 750 degrees per second, with the
 * sign set by the Treadmill's right-side direction event. The component disables itself in Awake
 * and is only enabled when the Game raises HandleStart, so the wheels stay still until then.
 */
using UnityEngine;

public class TreadmillVisWheels : MonoBehaviour 
{
    private TreadmillPattern.Dir mDir;
    private Transform[] mWheelTransforms;

    void Awake()
    {
        enabled = false;

        mWheelTransforms = new Transform[5];
        mWheelTransforms[0] = transform.FindChild("Vis/WheelBack");
        mWheelTransforms[1] = transform.FindChild("Vis/WheelFront");
        mWheelTransforms[2] = transform.FindChild("Vis/WheelSmallBack");
        mWheelTransforms[3] = transform.FindChild("Vis/WheelSmallCenter");
        mWheelTransforms[4] = transform.FindChild("Vis/WheelSmallFront");

        Treadmill treadmill = GetComponent<Treadmill>();
        treadmill.HandleRightDir += OnDir;

        Game game = FindObjectOfType<Game>();
        game.HandleStart += OnStart;
    }

    void OnStart()
    {
        enabled = true;
    }

    void Update()
    {
        // kForward gives -750 degrees per second. Any other direction gives +750.
        float dirMul = mDir == TreadmillPattern.Dir.kForward ? -1.0f : 1.0f;
        for ( int i = 0; i < mWheelTransforms.Length; ++i )
        {
            mWheelTransforms[i].Rotate( 750.0f * dirMul * Time.deltaTime, 0.0f, 0.0f, Space.Self );
        }
    }

    private void OnDir(TreadmillPattern.Dir inDir)
    {
        mDir = inDir;
    }
}
