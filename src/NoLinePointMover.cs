using UnityEngine;

/// <summary>
/// Controls the movement of a NoLinePoint along its line at a fixed velocity.
/// </summary>
[AddComponentMenu("Prisavio/Line/NoLinePointMover")]
[RequireComponent(typeof(NoLinePoint))]
public class NoLinePointMover : MonoBehaviour
{
    #region Delegates

    /// <summary>
    /// A method with no parameters and no return value.
    /// </summary>
    public delegate void OnMoverAction();
    /// <summary>
    /// A method with no return value and a float parameter.
    /// </summary>
    public delegate void OnMoverFloat(float inFloat);

    #endregion

    #region Members and Enums

    /// <summary>
    /// Set your behavior type for the linePoint.
    /// kLoop makes the linePoint restart at the beginning of the line once it reaches the end of the line.
    /// kHold makes the linePoint remain at the end and stop moving.
    /// kStop makes the linePoint stop moving.
    /// </summary>
    public enum Repeat
    {
        kLoop,
        kHold,
        kStop
    };

    /// <summary>
    /// Releases every time a linePoint reaches the end or the beginning of a line
    /// </summary>
    public event OnMoverAction HandleEndOfLine;
    /// <summary>
    /// Releases every time a linePoint reaches the end of a line. When translating past the end of the line additionally passes the amount as a float value.
    /// </summary>
    public event OnMoverFloat HandleEndOfLineWithOverage;

    /// <summary>
    /// Positional distance in a direction of a vector units per second. Larger numbers means faster translation speed.
    /// </summary>
    public float mVel;
    /// <summary>
    /// See NoLinePoint for details
    /// </summary>
    public NoLinePoint mLinePoint;
    /// <summary>
    /// See NoLinePointMover.Repeat for details
    /// </summary>
    public Repeat mRepeat;

    #endregion
    void Awake()
    {
        // Cache linePoint
        mLinePoint = GetComponent<NoLinePoint>();
    }

    void Update()
    {
        // Check early out conditions
        if (mLinePoint.line == null)
        {
            return;
        }

        switch (mRepeat)
        {
            case Repeat.kLoop:
                // is at the end of the line
                if (mVel > 0 && mLinePoint.mPercent == 1)
                {
                    // Reset at the beginning
                    mLinePoint.Reset();

                    if (HandleEndOfLine != null)
                    {
                        HandleEndOfLine();
                    }
                }
                // is at the beginning of the line
                else if (mVel < 0 && mLinePoint.mPercent == 0)
                {
                    // Translate to the end of the line
                    mLinePoint.TranslateAlongLine(mLinePoint.line.distance);

                    if (HandleEndOfLine != null)
                    {
                        HandleEndOfLine();
                    }
                }

                mLinePoint.TranslateAlongLine(mVel * Time.deltaTime);
                break;
            case Repeat.kHold:
            {
                // First see how much we are going to move
                var velocity = mVel * Time.deltaTime;

                // Get the current position before movement
                var before = mLinePoint.distance;

                // Translate by the specified velocity
                mLinePoint.TranslateAlongLine(velocity);

                // Has the line point reaches the end of the line through this move?
                if (mLinePoint.isAtEnd)
                {
                    mRepeat = Repeat.kStop;

                    if (HandleEndOfLine != null)
                    {
                        HandleEndOfLine();
                    }
                    if (HandleEndOfLineWithOverage != null)
                    {
                        var overage = (velocity + before) > mLinePoint.line.distance ? ((before + velocity) - mLinePoint.line.distance) : 0;
                        HandleEndOfLineWithOverage(overage);
                    }
                }
            }
            break;
            case Repeat.kStop:
                // This is a no action state
                break;
        }
    }
}
