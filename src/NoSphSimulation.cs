/*
 * Runs a 2D particle fluid that advances only when Step is called, draws its particles as gizmos,
 * and stores particle state as text encoded with NoJSON.JSONEncode under the Assets folder. Init
 * must run first, because it allocates every particle and neighbour slot that AddParticles, Step,
 * BakeFrame and LoadInitialState index. Each Step runs seven sub-steps in order: add gravity to
 * velocity, predict positions, gather neighbours and pressures, relax positions and rederive
 * velocity, then steer escaped particles back into the bounds box. SaveInitialState and
 * LoadInitialState round-trip the full particle state through one file. BakeFrame writes only
 * positions into a new numbered file on each call and moves the attached Animation clip on by one
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// This doesn't contain any optimizations whatsoever
/// </summary>
[ExecuteInEditMode]
public class NoSphSimulation : MonoBehaviour
{
    #region Constants

    private const float kViewWidth = 5f;
    private const float kViewHeight = 5f;
    private const float kPi = 3.141592654f;

    /// <summary>
    /// Capacity of every per-particle array allocated in Init; AddParticles clamps mParticleCount
    /// to it.
    /// </summary>
    private const int kMaxParticleCount = 5000;
    /// <summary>
    /// UpdatePressure sets mP = kStiffness * (density - mM * kRestDensity), so a particle of mass
    /// 0.1 has zero pressure at density 8.2 and negative pressure below it.
    /// </summary>
    private const float kRestDensity = 82f;
    private const float kStiffness = 0.08f;
    private const float kNearStiffness = 0.1f;
    private const float kSurfaceTension = 0.0004f;
    private const float kLinearViscocity = 0.5f;
    private const float kQuadraticViscocity = 1.0f;
    private const float kParticleRadius = 0.05f;
    /// <summary>
    /// Interaction radius; pairs farther apart than kH contribute nothing, and the kH2 of 0.09 in
    /// UpdatePressure is this value squared.
    /// </summary>
    private const float kH = 0.3f;
    private const int kFrameRate = 30;
    private const int kSubSteps = 7;
    private const int kMaxNeighbourCount = 64;
    /// <summary>
    /// Sub-step length is 1 / (30 * 7) = 1/210, about 0.00476 s, so one Step advances the fluid by
    /// 1/30 s.
    /// </summary>
    private const float kDt = 1.0f / (kFrameRate * kSubSteps);
    private const float kDt2 = kDt * kDt;
    private const float kNorm = 35.367764f;
    private const float kNearNorm = 53.051643f;
    private const float kEpsilon = 0.0000001f;
    private const float kEpsilon2 = kEpsilon * kEpsilon;

    #endregion

    #region Members
    /// <summary>
    /// Number of live particles; only indices below it are stepped, drawn, saved or baked.
    /// </summary>
    private int mParticleCount;

    /// <summary>
    /// Particle objects are allocated once in Init and reused, so a reference comparison identifies
    /// the same particle within UpdatePressure.
    /// </summary>
    private Particle[] mParticles;
    /// <summary>
    /// Per-particle neighbour lists, rebuilt by UpdatePressure and read by UpdateRelaxedPosition in
    /// the same sub-step.
    /// </summary>
    private Neighbours[] mNeighbours;
    /// <summary>
    /// Positions from before UpdatePosition moved the particles; UpdateRelaxedPosition turns the
    /// net displacement since then into velocity.
    /// </summary>
    private Vector2[] mPrevPos;
    /// <summary>
    /// Scratch buffer so that all relaxed positions are computed from unmoved positions before any
    /// particle is moved.
    /// </summary>
    private Vector2[] mRelaxedPos;

    /// <summary>
    /// The same box gives the random spawn area in AddParticles and the limits in
    /// UpdateBoundryCollisions.
    /// </summary>
    public Vector2 mLowerLeftBounds = new Vector2(0, 0);
    public Vector2 mUpperRightBounds = new Vector2(10, 10);
    /// <summary>
    /// True only while Step is running its sub-steps.
    /// </summary>
    public bool mIsUpdating;
    /// <summary>
    /// Joined between "Assets" and the file name; the initial-state methods append "InitialState"
    /// directly, so the default value resolves to Assets/SaveDir/InitialState.
    /// </summary>
    public string mDir = "/SaveDir/";
    /// <summary>
    /// Numbers the bake files; Init resets it to 0, so after re-initialising, new bakes overwrite
    /// the earlier files.
    /// </summary>
    private int mBakeCount = 0;

    #endregion

    #region Structs

    #region Particle

    /// <summary>
    /// Mutable per-particle state: position mX/mY, velocity mU/mV, pressure mP and near pressure
    /// mNearP, mass mM and the last computed densities.
    /// </summary>
    class Particle
    {
        public float mX;
        public float mY;
        public float mU;
        public float mV;
        public float mP;

        public float mNearP;
        public float mM;
        public float mDensity;

        public float mNearDensity;
        public Particle mNextParticle;
    };

    #endregion

    #region Neighbours

    /// <summary>
    /// Fixed-size neighbour list of at most kMaxNeighbourCount (64) entries, where r[j] holds the
    /// distance to particles[j] at the time it was gathered.
    /// </summary>
    class Neighbours
    {
        public int count;
        public Particle[] particles = new Particle[kMaxNeighbourCount];
        public float[] r = new float[kMaxNeighbourCount];
    };

    #endregion

    #endregion

    #region Public

    /// <summary>
    /// Fills up to 500 slots from the current count with random positions inside the bounds box. At
    /// 4800 particles only indices 4800 to 4999 are filled and the count becomes 5000; at the cap
    /// nothing changes. Only position and mass are written, so the other fields keep their previous
    /// values, which are zero after Init.
    /// </summary>
    public void AddParticles()
    {
        int kParticleCount = 500;
        for (int i = mParticleCount; i < mParticleCount + kParticleCount && i < kMaxParticleCount; ++i)
        {
            Particle particle = mParticles[i];
            particle.mX = UnityEngine.Random.Range(mLowerLeftBounds.x, mUpperRightBounds.x);
            particle.mY = UnityEngine.Random.Range(mLowerLeftBounds.y, mUpperRightBounds.y);
            particle.mM = 0.1f;
        }
        mParticleCount = Mathf.Min(mParticleCount + kParticleCount, kMaxParticleCount);
    }

    /// <summary>
    /// Writes the Count key and the X and Y positions of each live particle (keys 0X, 0Y, 1X and so
    /// on) to a file named Bake plus the current bake number, then advances the attached Animation
    /// clip.
    /// </summary>
    public void BakeFrame()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("Count", mParticleCount.ToString());

        string str = string.Empty;
        for (int i = 0; i < mParticleCount; ++i)
        {
            str = i.ToString();
            Particle particle = mParticles[i];
            dict.Add(str + "X", particle.mX.ToString());
            dict.Add(str + "Y", particle.mY.ToString());
        }

        string s = NoJSON.JSONEncode(dict);

        // WriteAllText creates or overwrites the file, and throws if the Bake folder does not
        // exist.
        File.WriteAllText("Assets" + mDir + "/Bake/Bake" + mBakeCount.ToString(), s);
        mBakeCount++;
        // Update animation
        Animation animation = GetComponent<Animation>();
        if (animation != null && animation.clip != null)
        {
            // Advances the clip by one frame at 30 fps, matching kFrameRate; Play and Sample then
            // apply that time to the object.
            animation[animation.clip.name].time += 1.0f / kFrameRate;
            animation.Play();
            animation.Sample();
        }
    }

    /// <summary>
    /// Resets everything through Init, then restores the count and the per-particle fields from the
    /// file written by SaveInitialState.
    /// </summary>
    public void LoadInitialState()
    {
        Init();
        string str = File.ReadAllText("Assets" + mDir + "InitialState");
        Hashtable table = NoJSON.JSONDecode(str) as Hashtable;
        string instring = string.Empty;

        // A Count above kMaxParticleCount would index past the arrays, and a missing key makes the
        // Hashtable return null so that ToString throws.
        mParticleCount = int.Parse(table["Count"].ToString());

        Particle particle;
        for (int i = 0; i < mParticleCount; ++i)
        {
            instring = i.ToString();
            particle = mParticles[i];

            particle.mX = float.Parse(table[instring + "X"].ToString());
            particle.mY = float.Parse(table[instring + "Y"].ToString());
            particle.mU = float.Parse(table[instring + "U"].ToString());
            particle.mV = float.Parse(table[instring + "V"].ToString());
            particle.mP = float.Parse(table[instring + "P"].ToString());
            particle.mNearP = float.Parse(table[instring + "NP"].ToString());
            particle.mM = float.Parse(table[instring + "M"].ToString());
        }


    }

    #endregion
    #region Private



    /// <summary>
    /// Skips drawing until Init has allocated the particles, then draws each live particle as a
    /// white wire sphere of kParticleRadius in the XY plane.
    /// </summary>
    void OnDrawGizmos()
    {

        if(mParticles == null)
        {
            return;
        }

        Gizmos.color = Color.magenta;


        Color c = Color.white;
        for (int i = 0; i < mParticleCount; ++i)
        {

            Particle p = mParticles[i];
            Gizmos.color = c;
            Gizmos.DrawWireSphere(new Vector3(p.mX, p.mY, 0f), kParticleRadius);
        }
    }

    /// <summary>
    /// Allocates all kMaxParticleCount particle and neighbour objects up front, so Step never
    /// allocates. Calling it discards the current simulation, zeroes both counters and rewinds the
    /// attached Animation clip to time 0.
    /// </summary>
    public void Init()
    {
        GC.Collect();
        mParticles = new Particle[kMaxParticleCount];
        mNeighbours = new Neighbours[kMaxParticleCount];
        mPrevPos = new Vector2[kMaxParticleCount];
        mRelaxedPos = new Vector2[kMaxParticleCount];

        mParticleCount = 0;
        mBakeCount = 0;

        for (int i = 0; i < mParticles.Length; ++i)
        {
            mParticles[i] = new Particle();
        }

        for (int i = 0; i < mNeighbours.Length; ++i)
        {
            mNeighbours[i] = new Neighbours();
        }
        // Update animation
        Animation animation = GetComponent<Animation>();
        if (animation != null && animation.clip != null)
        {
            animation[animation.clip.name].time = 0;
        }
    }


    /// <summary>
    /// Stores the count and each live particle's X, Y, U, V, P, NP and M under keys such as 0X and
    /// 0NP; LoadInitialState reads exactly these keys back.
    /// </summary>
    public void SaveInitialState()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("Count", mParticleCount.ToString());

        string str = string.Empty;
        for(int i = 0; i < mParticleCount; ++i)
        {
            str = i.ToString();
            Particle particle = mParticles[i];
            dict.Add(str + "X", particle.mX.ToString());
            dict.Add(str + "Y", particle.mY.ToString());
            dict.Add(str + "U", particle.mU.ToString());
            dict.Add(str + "V", particle.mV.ToString());
            dict.Add(str + "P", particle.mP.ToString());
            dict.Add(str + "NP", particle.mNearP.ToString());
            dict.Add(str + "M", particle.mM.ToString());
        }

        string s = NoJSON.JSONEncode(dict);

        File.WriteAllText("Assets" + mDir + "InitialState", s);
    }

    /// <summary>
    /// Order matters: UpdatePosition must save mPrevPos before relaxation derives velocity from it,
    /// and UpdatePressure must fill the neighbour lists and pressures before UpdateRelaxedPosition
    /// reads them. The boundary pass runs last, so its velocities are the ones used in the next
    /// sub-step.
    /// </summary>
    public void Step()
    {
        if(mParticles == null)
        {
            return;
        }

        // Start the sub steps
        mIsUpdating = true;
        for (int i = 0; i < kSubSteps; ++i)
        {
            UpdateForces();
            UpdatePosition();
            UpdatePressure();
            UpdateRelaxedPosition();
            UpdateBoundryCollisions();
        }
        mIsUpdating = false;
    }

    /// <summary>
    /// Changes only velocity. A particle outside the box gets a velocity toward the box that grows
    /// with the overshoot, and the next UpdatePosition moves it back. For example, x = 10.2 against
    /// an upper bound of 10 gives mU = 10 * (10 - 10.2) = -2.
    /// </summary>
    private void UpdateBoundryCollisions()
    {
        float kS = 10f;

        Particle particle;
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle = mParticles[i];
            if (particle.mX > mUpperRightBounds.x)
            {
                particle.mU = kS * (mUpperRightBounds.x - particle.mX);
            }
            else if (particle.mX < mLowerLeftBounds.x)
            {
                particle.mU = kS * (mLowerLeftBounds.x - particle.mX);
            }

            if (particle.mY > mUpperRightBounds.y)
            {
                particle.mV = kS * (mUpperRightBounds.y - particle.mY);
            }
            else if (particle.mY < mLowerLeftBounds.y)
            {
                particle.mV = kS * (mLowerLeftBounds.y - particle.mY);
            }
        }
    }

    /// <summary>
    /// Adds one sub-step of gravity to vertical velocity: 9.8 * 1/210, about 0.047.
    /// </summary>
    private void UpdateForces()
    {
        const float kG = 9.8f;
        const float kGravity = kG * kDt;

        for (int i = 0; i < mParticleCount; ++i)
        {
            Particle particle = mParticles[i];
            particle.mV -= kGravity;
        }
    }

    /// <summary>
    /// Saves each position into mPrevPos before moving it by velocity times kDt.
    /// </summary>
    private void UpdatePosition()
    {
        for (int i = 0; i < mParticleCount; ++i)
        {
            Particle particle = mParticles[i];
            mPrevPos[i].x = particle.mX;
            mPrevPos[i].y = particle.mY;
            particle.mX += kDt * particle.mU;
            particle.mY += kDt * particle.mV;
        }
    }

    /// <summary>
    /// Checks every ordered pair of live particles (n squared checks). Each neighbour within kH
    /// adds mass * (1 - d/kH)^3 * kNorm to density and the fourth power times kNearNorm to near
    /// density. At d = 0.15 the factor is 0.5, giving 0.125 and 0.0625 before the mass and norm.
    /// </summary>
    private void UpdatePressure()
    {

        float kH2 = 0.09f;
        float density = 0f;
        float nearDensity = 0f;

        Particle particle1;
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle1 = mParticles[i];
            mNeighbours[i].count = 0;

            density = 0;
            nearDensity = 0f;
            for (int j = 0; j < mParticleCount; j++)
            {
                Particle particle2 = mParticles[j];

                // Reference comparison excludes the particle itself.
                if (particle2 != particle1)
                {
                    // Compute the distance between this particle and the other particle
                    float deltaX = particle2.mX - particle1.mX;
                    float deltaY = particle2.mY - particle1.mY;
                    // Comparing squared distances avoids a square root for rejected pairs; pairs
                    // nearer than kEpsilon are also rejected, which keeps the later divisions by
                    // dist away from zero.
                    float dist_2 = deltaX * deltaX + deltaY * deltaY;

                    #region SCOPED
                    // If the distance is not close enough to each other continue
                    if (dist_2 < kEpsilon2 || dist_2 > kH2)
                    {
                        continue;
                    }

                    // Else calculate the pressure
                    float dist = Mathf.Sqrt(dist_2);
                    float oneMinusDivh = (1 - dist / kH);

                    density += particle2.mM * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNorm;
                    nearDensity += particle2.mM * oneMinusDivh * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNearNorm;

                    // Beyond 64 neighbours, extra particles still add to density and pressure but
                    // produce no relaxation displacement.
                    if (mNeighbours[i].count < kMaxNeighbourCount)
                    {
                        mNeighbours[i].particles[mNeighbours[i].count] = particle2;
                        mNeighbours[i].r[mNeighbours[i].count] = dist;
                        ++mNeighbours[i].count;
                    }
                    #endregion
                }

            }
            particle1.mDensity = density;
            particle1.mNearDensity = nearDensity;

            // Pressure is measured against the particle's own mass times kRestDensity; near
            // pressure stays non-negative while masses are non-negative.
            particle1.mP = kStiffness * (density - particle1.mM * kRestDensity);
            particle1.mNearP = kNearStiffness * nearDensity;

        }
    }

    /// <summary>
    /// The first loop computes every relaxed position from current, unmoved positions into
    /// mRelaxedPos. The second loop moves all particles at once and sets velocity to the
    /// displacement since mPrevPos divided by kDt. With two loops, one particle's move cannot
    /// affect neighbours that are processed later in the same pass.
    /// </summary>
    private void UpdateRelaxedPosition()
    {
        Particle particle1;

        for (int i = 0; i < mParticleCount; ++i)
        {
            particle1 = mParticles[i];

            // These are the relaxed positions
            float x = particle1.mX;
            float y = particle1.mY;

            for (int j = 0; j < mNeighbours[i].count; ++j)
            {
                Particle particle2 = mNeighbours[i].particles[j];
                float dist = mNeighbours[i].r[j];

                float rX = particle2.mX - particle1.mX;
                float rY = particle2.mY - particle1.mY;

                float oneMinusDivh = (1 - dist / kH);
                // Pressure displacement shared by the pair: half of kDt squared times the summed
                // near-pressure and pressure kernel terms of both particles.
                float deltaT = kDt2 * ((particle1.mNearP + particle2.mNearP) * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNearNorm +
                    (particle1.mP + particle2.mP) * oneMinusDivh * oneMinusDivh * kNorm) * (1f / 2f);

                // rX / dist is the unit direction toward particle2, so positive pressure pushes
                // particle1 away. The dist is nonzero here because nearer pairs were dropped, but
                // a zero mass would divide by zero.
                x -= deltaT * rX / (dist * particle1.mM);
                y -= deltaT * rY / (dist * particle1.mM);

                // Surface tension acts only between particles of equal mass, and pulls particle1
                // toward its neighbour along r.
                if (particle1.mM == particle2.mM)
                {
                    const float kT = kSurfaceTension;

                    x += (kT / particle1.mM) * particle2.mM * oneMinusDivh * oneMinusDivh * kNorm * rX;
                    y += (kT / particle1.mM) * particle2.mM * oneMinusDivh * oneMinusDivh * kNorm * rY;
                }
                const float kLambda = kLinearViscocity;
                const float kSigma = kQuadraticViscocity;

                // r points from particle1 to particle2, so a positive dot product means the two
                // are closing in. Viscosity damps only that case, with linear and quadratic terms
                // in the approach speed dotV / dist.
                float dotV = (particle1.mU - particle2.mU) * rX + (particle1.mV - particle2.mV) * rY;
                if (dotV > 0)
                {
                    dotV /= dist;
                    float l = (kDt / 2f) * oneMinusDivh * (kLambda * dotV + kSigma * dotV * dotV);

                    x -= l * rX * kDt;
                    y -= l * rY * kDt;
                }
            }

            // Update relaxed position
            mRelaxedPos[i].x = x;
            mRelaxedPos[i].y = y;
        }

        // Update position
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle1 = mParticles[i];

            particle1.mX = mRelaxedPos[i].x;
            particle1.mY = mRelaxedPos[i].y;

            // Velocity comes from the net move in this sub-step, so pressure and viscosity
            // corrections carry into the next sub-step's motion.
            particle1.mU = (particle1.mX - mPrevPos[i].x) / kDt;
            particle1.mV = (particle1.mY - mPrevPos[i].y) / kDt;
        }
    }

    #endregion
}
