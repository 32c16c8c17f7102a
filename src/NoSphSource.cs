/*
 * Runs a play-mode 2D particle fluid fed by one emitter into a box centred on the object's
 * transform, doing seven sub-steps on every Update once Init(width, height) has been called. Each
 * sub-step emits a row of particles, adds gravity and predicts positions. It then sorts particles
 * into a coarse grid, gathers neighbours and pressures, computes relaxed positions, moves to them
 * and rederives velocity. Finally it sorts the particles into the grid again and steers escaped
 * particles back toward the box. All per-particle state lives in fixed arrays of 500 entries
 * indexed in parallel, and only the first mParticleCount entries are stepped or drawn.
 */
using UnityEngine;

public class NoSphSource : MonoBehaviour
{

    #region Constants
    private const float kViewWidth = 5f;
    private const float kViewHeight = 5f;
    private const float kPi = 3.141592654f;

    /// <summary>
    /// Capacity of every per-particle array; EmitParticles stops once mParticleCount reaches it.
    /// </summary>
    private const int kParticleCount = 500;
    private const float kRestDensity = 82f;
    private const float kStiffness = 0.08f;
    private const float kNearStiffness = 0.1f;
    private const float kSurfaceTension = 0.0004f;
    private const float kLinearViscocity = 0.5f;
    private const float kQuadraticViscocity = 1.0f;
    private const float kParticleRadius = 0.05f;
    /// <summary>
    /// Interaction radius; the 0.09 cutoff in CalculatePressure is its square, and UpdateGrid
    /// divides positions by it to find cells.
    /// </summary>
    private const float kH = 0.3f;
    private const int kFrameRate = 30;
    private const int kSubSteps = 7;
    /// <summary>
    /// 1 / (30 * 7) = 1/210 s per sub-step, so each Update advances 1/30 s of simulation whatever
    /// the real frame time.
    /// </summary>
    private const float kDt = 1.0f / (kFrameRate * kSubSteps);
    private const float kDt2 = kDt * kDt;
    private const float kNorm = 35.367764f;
    private const float kNearNorm = 53.051643f;

    private const float kEpsilon = 0.0000001f;
    private const float kEpsilon2 = kEpsilon * kEpsilon;

    private const int kMaxNeighbourCount = 64;

    private const int kWallCount = 4;

    private const float kCellSize = 0.3f;
    /// <summary>
    /// kGridWidth and kGridHeight equal kViewWidth / kCellSize (5 / 0.3), and kGridCellCount is
    /// their product truncated. The clamped indices in UpdateGrid reach at most 14 + 14 * 16 = 238.
    /// </summary>
    private const float kGridWidth = 16.666666f;
    private const float kGridHeight = 16.666666f;
    private const int kGridCellCount = 277;

    private const int kEmitterCount = 1;

    #endregion
    #region Structs

    #region Particle

    /// <summary>
    /// Per-particle state; mNextParticle chains particles that share a grid cell and is rebuilt
    /// from scratch on every UpdateGrid.
    /// </summary>
    private class Particle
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

    #region Wall

    /// <summary>
    /// A line stored as a normal (mX, mY) and a constant mC.
    /// </summary>
    private struct Wall
    {
        public Wall(float inX, float inY, float inC)
        {
            mX = inX;
            mY = inY;
            mC = inC;
        }


        public float mX;
        public float mY;
        public float mC;
    };

    #endregion

    #region Rgba

    private struct Rgba
    {
        public Rgba(float inR, float inG, float inB, float inA)
        {
            r = inR;
            g = inG;
            b = inB;
            a = inA;
        }

        public float r;
        public float g;
        public float b;
        public float a;
    }

    #endregion

    #region Material

    /// <summary>
    /// Emission settings; mass is copied into the mM of each emitted particle.
    /// </summary>
    private struct Material
    {
        public Material(Rgba inColor, float inMass, float inScale, float inBias)
        {
            colour = inColor;
            mass = inMass;
            scale = inScale;
            bias = inBias;
        }

        public Rgba colour;
        public float mass;
        public float scale;
        public float bias;
    }

    #endregion

    #region Neighbours

    /// <summary>
    /// Fixed-size list of at most 64 neighbours, where r[j] is the distance to particles[j] when it
    /// was gathered.
    /// </summary>
    private class Neighbours
    {
        public int count;
        public Particle[] particles = new Particle[kMaxNeighbourCount];
        public float[] r = new float[kMaxNeighbourCount];
    }

    #endregion

    #region Emitter

    /// <summary>
    /// A line source at position that launches particles along direction; size is the width of the
    /// line, speed is the launch speed, and a positive delay skips emission.
    /// </summary>
    private struct Emitter
    {
        public Emitter(Material inMat, Vector2 inPosition, Vector2 inDir, float inSize, float inSpeed, float inDelay)
        {
            material = inMat;
            position = inPosition;
            size = inSize;
            speed = inSpeed;
            delay = inDelay;
            count = 1;

            float length = Mathf.Sqrt(inDir.x * inDir.x + inDir.y * inDir.y);
            inDir.x = inDir.x / length;
            inDir.y = inDir.y / length;
            direction = inDir;
        }

        public Material material;
        public Vector2 position;
        public Vector2 direction;
        public float size;
        public float speed;
        public float delay;
        public int count;
    }

    #endregion

    #endregion

    #region Members
    /// <summary>
    /// Count of live particles, grown only by EmitParticles.
    /// </summary>
    private int mParticleCount;
    /// <summary>
    /// Update does nothing until Init sets this.
    /// </summary>
    private bool mIsInitialized = false;
    private float mSimulationHeight;
    private float mSimulationWidth;
    private Transform mTransform;
    /// <summary>
    /// The particle objects are created in Init rather than here, so every slot is null until then.
    /// </summary>
    private Particle[] particles = new Particle[kParticleCount];

    private Neighbours[] neighbours = new Neighbours[kParticleCount];
    /// <summary>
    /// Written by UpdatePosition and read by MoveToRelaxedPositions to turn displacement into
    /// velocity.
    /// </summary>
    private Vector2[] prevPos = new Vector2[kParticleCount];
    /// <summary>
    /// Filled by CalculateRelaxedPositions and applied separately by MoveToRelaxedPositions, so all
    /// relaxed positions come from the same unmoved positions.
    /// </summary>
    private Vector2[] relaxedPos = new Vector2[kParticleCount];

    private Material[] particleMaterials = new Material[kParticleCount];
    private Rgba[] shadedParticleColours = new Rgba[kParticleCount];

    // Inward facing wall normals
    private Wall[] walls = new Wall[kWallCount]
    {
        new Wall(1, 0, 0),
        new Wall(0, 1, 0),
        new Wall(-1, 0, (-kViewWidth / 2) * 2),
        new Wall(0, -1, (-kViewHeight / 2) * 2)
    };

    /// <summary>
    /// Head of a linked list for each cell, rebuilt by UpdateGrid.
    /// </summary>
    private Particle[] grid = new Particle[kGridCellCount];
    /// <summary>
    /// Cell coordinates of each particle, with x at 2i and y at 2i + 1.
    /// </summary>
    private float[] gridCoords = new float[kParticleCount * 2];

    // Emits a single particle for simplicity
    private Emitter[] emitters = new Emitter[1]
    {
        new Emitter(new Material(new Rgba(0.6f, 0.7f, 0.9f, 1), 1f, 0.08f, 0.9f), new Vector2(0, 0), new Vector2(4, 1), 0.2f, 5f, 0f)
    };


    #endregion

    #region Private

    /// <summary>
    /// Subtracts 9.8 * 1/210, about 0.047, from vertical velocity on each sub-step.
    /// </summary>
    void ApplyGravity()
    {
        float kG = 9.8f;
        float gravity = kG * kDt;

        Particle particle;
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle = particles[i];
            particle.mV -= gravity;
        }
    }

    /// <summary>
    /// Checks every pair of live particles. A neighbour within kH adds mass * (1 - d/kH)^3 * kNorm
    /// to density and mass * (1 - d/kH)^4 * kNearNorm to near density. With the emitted mass of 1,
    /// pressure is 0.08 * (density - 82), so it turns negative below a density of 82.
    /// </summary>
    void CalculatePressure()
    {
        for (int i = 0; i < mParticleCount; ++i)
        {
            Particle particle1 = particles[i];

            // Get its grid coordinates
            float cx = gridCoords[i * 2];
            float cy = gridCoords[i * 2 + 1] * kGridWidth;

            // Reset neighbours
            neighbours[i].count = 0;

            float density = 0f;
            float nearDensity = 0f;
            for (int j = 0; j < mParticleCount; j++)
            {
                Particle particle2 = particles[j];

                // Reference comparison excludes the particle itself.
                if (particle2 != particle1)
                {
                    // Compute the distance between this particle and the other particle
                    float deltaX = particle2.mX - particle1.mX;
                    float deltaY = particle2.mY - particle1.mY;
                    // Pairs nearer than kEpsilon are also rejected, so the divisions by dist in
                    // CalculateRelaxedPositions never see zero.
                    float dist_2 = deltaX * deltaX + deltaY * deltaY;

                    #region SCOPED
                    // If the distance is not close enough to each other continue
                    if (dist_2 < kEpsilon2 || dist_2 > 0.09f)
                    {
                        continue;
                    }

                    // Else calculate the pressure
                    float dist = Mathf.Sqrt(dist_2);
                    float oneMinusDivh = (1 - dist / kH);

                    density += particle2.mM * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNorm;
                    nearDensity += particle2.mM * oneMinusDivh * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNearNorm;

                    // Beyond 64 neighbours, extra particles still add to density but contribute no
                    // displacement.
                    if (neighbours[i].count < kMaxNeighbourCount)
                    {
                        neighbours[i].particles[neighbours[i].count] = particle2;
                        neighbours[i].r[neighbours[i].count] = dist;
                        ++neighbours[i].count;
                    }
                    #endregion
                }

            }
            particle1.mDensity = density;
            particle1.mNearDensity = nearDensity;

            particle1.mP = kStiffness * (density - particle1.mM * kRestDensity);
            particle1.mNearP = kNearStiffness * nearDensity;

        }
    }

    /// <summary>
    /// For each particle, sums a pressure push away from each neighbour, a surface-tension pull
    /// toward equal-mass neighbours and viscosity damping of approaching pairs into relaxedPos. The
    /// particle positions themselves stay untouched until MoveToRelaxedPositions runs.
    /// </summary>
    void CalculateRelaxedPositions()
    {
        for (int i = 0; i < mParticleCount; ++i)
        {
            Particle particle1 = particles[i];

            // These are the relaxed positions
            float x = particle1.mX;
            float y = particle1.mY;

            for (int j = 0; j < neighbours[i].count; ++j)
            {
                Particle particle2 = neighbours[i].particles[j];
                float dist = neighbours[i].r[j];

                float rX = particle2.mX - particle1.mX;
                float rY = particle2.mY - particle1.mY;

                float oneMinusDivh = (1 - dist / kH);
                // At dist = 0.15 the factor is 0.5, so near pressure is weighted by 0.125 *
                // kNearNorm and pressure by 0.25 * kNorm before the kDt squared and one-half
                // scaling.
                float deltaT = kDt2 * ((particle1.mNearP + particle2.mNearP) * oneMinusDivh * oneMinusDivh * oneMinusDivh * kNearNorm +
                    (particle1.mP + particle2.mP) * oneMinusDivh * oneMinusDivh * kNorm) * (1f / 2f);

                // rX / dist is the unit direction toward particle2, so positive combined pressure
                // moves particle1 away from it.
                x -= deltaT * rX / (dist * particle1.mM);
                y -= deltaT * rY / (dist * particle1.mM);

                // The single emitter gives every particle mass 1, so this branch applies to every
                // pair of emitted particles.
                if (particle1.mM == particle2.mM)
                {
                    const float kT = kSurfaceTension;

                    x += (kT / particle1.mM) * particle2.mM * oneMinusDivh * oneMinusDivh * kNorm * rX;
                    y += (kT / particle1.mM) * particle2.mM * oneMinusDivh * oneMinusDivh * kNorm * rY;
                }
                const float kLambda = kLinearViscocity;
                const float kSigma = kQuadraticViscocity;

                // rX, rY point from particle1 to particle2, so dotV > 0 means the pair is closing
                // in. Only then is viscosity applied, with linear and quadratic terms in the
                // approach speed dotV / dist.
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
            relaxedPos[i].x = x;
            relaxedPos[i].y = y;
        }
    }


    /// <summary>
    /// Emits a row of particles on each call until 500 exist. numParticles = (int)(0.2 / 0.1) = 2
    /// and k runs from 0 to 2, giving offsets r of -0.1, 0 and 0.1 across the stream. The inner
    /// loop also stops partway through a row when the arrays fill, and at seven calls per Update up
    /// to 21 particles appear per frame.
    /// </summary>
    void EmitParticles()
    {
        if (mParticleCount == kParticleCount)
        {
            return;
        }

        int numParticlesEmitted = 0;
        for (int e = 0; e < kEmitterCount; ++e)
        {
            Emitter emitter = emitters[e];
            if (emitter.count >= kParticleCount)
            {
                continue;
            }

            // Calculate delay and then emit
            emitter.delay -= kDt * numParticlesEmitted;
            if (emitter.delay > 0)
            {
                continue;
            }

            int numParticles = (int)(emitter.size / 0.1f);
            for (int k = 0; k <= numParticles && mParticleCount < kParticleCount; ++k)
            {

                // Create a new particle
                Particle particle = particles[mParticleCount];
                Material material = particleMaterials[mParticleCount];
                ++mParticleCount;
                ++emitter.count;

                float r = ((float)k / numParticles - 0.5f) * emitter.size;

                // (-direction.y, direction.x) is the direction turned a quarter turn, so r spreads
                // the row sideways across the stream.
                particle.mX = emitter.position.x - r * emitter.direction.y;
                particle.mY = emitter.position.y + r * emitter.direction.x;
                // Each velocity component is scaled by a random factor between 0.9 and 1.1, so
                // particles in the same row leave at slightly different speeds.
                particle.mU = emitter.speed * emitter.direction.x * UnityEngine.Random.Range(0.9f, 1.1f);
                particle.mV = emitter.speed * emitter.direction.y * UnityEngine.Random.Range(0.9f, 1.1f);
                particle.mM = emitter.material.mass;

                // Assign material
                material = emitter.material;
            }
        }

        numParticlesEmitted = 0;
    }

    #endregion

    #region Public

    /// <summary>
    /// Must be called before Update does anything. It records the box size used by the boundary
    /// pass and the gizmo, creates every particle and neighbour object so emission has slots to
    /// fill, clears the grid and enables the component.
    /// </summary>
    public void Init(float inSimulationWidth, float inSimulationHeight)
    {
        mIsInitialized = true;

        mSimulationWidth = inSimulationWidth;
        mSimulationHeight = inSimulationHeight;

        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i] = new Particle();
        }

        for (int i = 0; i < neighbours.Length; ++i)
        {
            neighbours[i] = new Neighbours();
        }

        UpdateGrid();

        enabled = true;
    }

    /// <summary>
    /// Applies relaxedPos and sets velocity to the displacement since prevPos divided by kDt, so
    /// the corrections carry into the next sub-step's motion.
    /// </summary>
    void MoveToRelaxedPositions()
    {
        // Move particles to relaxed positions
        Particle particle;
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle = particles[i];
            particle.mX = relaxedPos[i].x;
            particle.mY = relaxedPos[i].y;
            particle.mU = (particle.mX - prevPos[i].x) / kDt;
            particle.mV = (particle.mY - prevPos[i].y) / kDt;
        }
    }

    /// <summary>
    /// Draws only in play mode: the simulation box in magenta around the transform, and each live
    /// particle as a white wire sphere.
    /// </summary>
    void OnDrawGizmos()
    {

        if(!Application.isPlaying)
        {
            return;
        }
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position, new Vector3(mSimulationWidth, mSimulationHeight, 0.0f));

        Color c = Color.white;
        for(int i = 0; i < mParticleCount; ++i)
        {
            
            Particle p = particles[i];
            Gizmos.color = c;
            Gizmos.DrawWireSphere(new Vector3(p.mX, p.mY, 0f), kParticleRadius);
        }
    }

    /// <summary>
    /// Builds the box centred on transform.position from the size given to Init, and changes only
    /// the velocity of particles outside it. With a width of 5 and the object at x = 0, the right
    /// edge is 2.5, so a particle at x = 2.6 gets mU = 10 * (2.5 - 2.6) = -1 and the next
    /// UpdatePosition moves it back.
    /// </summary>
    void ResolveBoundryCollisions()
    {
        Particle particle;

        Vector3 position = transform.position;
        float halfSimHeight = mSimulationHeight * 0.5f;
        float halfSimWidth = mSimulationWidth * 0.5f;

        float right = position.x + halfSimWidth;
        float left = position.x - halfSimWidth;
        float top = position.y + halfSimHeight;
        float bottom = position.y - halfSimHeight;
        float kS = 10f;

        // Keep particlezs within boundries        
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle = particles[i];
            if (particle.mX > right)
            {
                particle.mU = kS * (right - particle.mX);
            }
            else if (particle.mX < left)
            {
                particle.mU = kS * (left - particle.mX);
            }

            if (particle.mY > top)
            {
                particle.mV = kS * (top - particle.mY);
            }
            else if (particle.mY < bottom)
            {
                particle.mV = kS * (bottom - particle.mY);
            }
        }
    }

    /// <summary>
    /// Order matters: emission and gravity come before UpdatePosition, and prevPos must be saved
    /// before MoveToRelaxedPositions derives velocity from it. CalculatePressure must fill the
    /// neighbour lists before relaxation, and the boundary pass runs last so its velocities feed
    /// the next sub-step.
    /// </summary>
    void Update()
    {
        // Start the sub steps
        if (!mIsInitialized)
        {
            return;
        }

        for (int i = 0; i < kSubSteps; ++i)
        {
            EmitParticles();
            ApplyGravity();
            UpdatePosition();
            UpdateGrid();
            CalculatePressure();
            CalculateRelaxedPositions();
            MoveToRelaxedPositions();
            UpdateGrid();
            ResolveBoundryCollisions();
        }
    }

    /// <summary>
    /// Clears every cell, then adds each live particle to the front of its cell's list, using
    /// kH-sized cells. A particle at (1.0, 2.0) lands in cell (3, 6), index 3 + 6 * 16 = 99. The
    /// cast truncates toward zero and indices are clamped to 1..14, so particles beyond the grid
    /// edges share the edge cells.
    /// </summary>
    void UpdateGrid()
    {
        // Add particles to grid
        Particle particle;
        for (int i = 0; i < grid.Length; ++i)
        {
            grid[i] = null;
        }
        for (int i = 0; i < mParticleCount; ++i)
        {
            particle = particles[i];

            // Clamp to grid cell
            int xx = (int)(particle.mX / kH);
            int yy = (int)(particle.mY / kH);

            if (xx < 1)
            {
                xx = 1;
            }
            else if (xx > kGridWidth - 2)
            {
                xx = (int)kGridWidth - 2;
            }

            if (yy < 1)
            {
                yy = 1;
            }
            else if (yy > kGridHeight - 2)
            {
                yy = (int)kGridHeight - 2;
            }

            // Add particle to grid link list
            particle.mNextParticle = grid[xx + yy * (int)kGridWidth];
            grid[xx + yy * (int)kGridWidth] = particle;

            // Store grid coordinates for quick access later
            gridCoords[i * 2] = xx;
            gridCoords[i * 2 + 1] = yy;
        }
    }

    /// <summary>
    /// Saves each position in prevPos before moving it by velocity times kDt.
    /// </summary>
    void UpdatePosition()
    {
        for (int i = 0; i < mParticleCount; ++i)
        {
            Particle particle = particles[i];

            prevPos[i].x = particle.mX;
            prevPos[i].y = particle.mY;

            particle.mX += kDt * particle.mU;
            particle.mY += kDt * particle.mV;
        }
    }

    #endregion
}
