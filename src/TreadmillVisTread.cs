/*
 * Creates 16 left and 16 right tread pieces from prefabs and, late in each frame, places each
 * piece on the matching attach point that the Treadmill reports. The Treadmill's left and right
 * direction events set the direction used for each side. Forward copies the attach point's pose
 * directly. Reverse mirrors both position and orientation across the z axis.
 */
using UnityEngine;

public class TreadmillVisTread : MonoBehaviour 
{
    private Treadmill mTreadmill;

    private TreadmillPattern.Dir mLeftDir;
    private TreadmillPattern.Dir mRightDir;

    private Transform[] mLeftTreadTrans;
    private Transform[] mRightTreadTrans;

    void Awake()
    {
        mTreadmill = GetComponent<Treadmill>();

        GameObject obj;
        Object prefabLeft = Resources.Load("Treadmill/TreadLeft");
        Object prefabRight = Resources.Load("Treadmill/TreadRight");

        // Both arrays hold 16 entries, which matches the loop here and in LateUpdate, where the
        // first 16 attach points are indexed.
        mLeftTreadTrans = new Transform[16];
        mRightTreadTrans = new Transform[16];

        for ( int i = 0; i < 16; ++i )
        {
			obj = Instantiate(prefabLeft) as GameObject;
			mLeftTreadTrans[i] = obj.transform;
			obj = Instantiate(prefabRight) as GameObject;
			mRightTreadTrans[i] = obj.transform;
        }

        mTreadmill.HandleLeftDir += OnLeftDir;
        mTreadmill.HandleRightDir += OnRightDir;
    }

    void LateUpdate()
    {
        TreadmillAttachPoint[] attachPs = null;
        // The Treadmill fills attachPs through the ref parameter. The loop below reads indices 0
        // to 15 of it.
        mTreadmill.RequestAttachPoints(ref attachPs);

        Quaternion rot;
        Vector3 pos;
        
        for ( int i = 0; i < 16; ++i )
        {
            pos = attachPs[i].leftTrans.position;
            rot = attachPs[i].leftTrans.rotation;

            // A direction other than kForward or kReverse leaves the tread piece where it was last
            // placed.
            switch ( mLeftDir )
            {
                case TreadmillPattern.Dir.kForward:
                    mLeftTreadTrans[i].position = pos;
                    mLeftTreadTrans[i].rotation = rot;
                    break;
                case TreadmillPattern.Dir.kReverse:
                    // Mirror across z, so a point at z 2 maps to z -2. The forward and up axes are
                    // flipped the same way, then rebuilt into a rotation with LookRotation.
                    pos.z *= -1.0f;
                    mLeftTreadTrans[i].position = pos;
                    Vector3 forward = rot * Vector3.forward;
                    Vector3 up = rot * Vector3.up;
                    forward.z *= -1.0f;
                    up.z *= -1.0f;
                    mLeftTreadTrans[i].rotation = Quaternion.LookRotation(forward, up);
                    break;
            }

            pos = attachPs[i].rightTrans.position;
            rot = attachPs[i].rightTrans.rotation;

            switch ( mRightDir )
            {
                case TreadmillPattern.Dir.kForward:
                    mRightTreadTrans[i].position = pos;
                    mRightTreadTrans[i].rotation = rot;
                    break;
                case TreadmillPattern.Dir.kReverse:
                    // Same z mirror as the left side, applied to the right tread piece.
                    pos.z *= -1.0f;
                    mRightTreadTrans[i].position = pos;
                    Vector3 forward = rot * Vector3.forward;
                    Vector3 up = rot * Vector3.up;
                    forward.z *= -1.0f;
                    up.z *= -1.0f;
                    mRightTreadTrans[i].rotation = Quaternion.LookRotation(forward, up);
                    break;
            }
        }
    }

    private void OnLeftDir(TreadmillPattern.Dir inDir)
    {
        mLeftDir = inDir;
    }
    private void OnRightDir(TreadmillPattern.Dir inDir)
    {
        mRightDir = inDir;
    }
}
