using System;
using UnityEngine;

/// <summary>
/// Drives the grapple in four timed states, Launch, Pull, Swing and Fall, advancing on
/// Track.deltaTime so a paused track freezes the whole sequence.
/// </summary>
public class PowerUpGrappleBeam : PowerUp 
{
    public GameObject projectilePrefab;                                            // prefab for projectile that will fly from character to target 
    GameObject projectileInstance;                                                 // instance of projectile

    public GameObject weaponPrefab;                                                // prefab for weapon that will mount on the character's chest
    GameObject weaponInstance;                                                     // instance of prefab

    /// <summary>
    /// A longer beam drops the character further below the attach point during the swing, since
    /// swing height is this length times the sine of the swing angle.
    /// </summary>
    public float beamLengthDuringSwing = 2.0f;                                     // when swinging, beam will be this long in both world-x and world-y
    public float beamLengthDuringSwingTutorial = 5.0f;                             // when swinging in the tutorial, we need a longer beam

    public float launchSpeed = 10.0f;                                              // projectile speed when travelling to target
    public float pullSpeed = 2.0f;                                                 // horizontal character speed when pulling towards target
    public float swingSpeed = 1.0f;                                                // horizontal character speed when swinging around target's destination volume

    public float fallLaunchAngle = 45.0f;                                          // angle at which character will take off when they leave the beam
    public float fallGravity = 10.0f;                                              // gravity that will apply to the character when they leave the beam
    public float fallSpeedMultiplier = 1.0f;                                       // after the beam leaves the character, their horizontal speed will be boosted by this much from what it was while swinging

    private Vector3 fallLaunchPosition = Vector3.zero;                             // position in world space when character leaves the beam and takes off
    private Vector3 fallLaunchTarget = Vector3.zero;                               // position in world space where we want character to land (z of position will be z of destination volume)
    private Vector3 fallLaunchDirectionXZ = Vector3.zero;                          // normalised direction in world-x-z-space from launch position to launch target
    private float fallLaunchSpeed = 0.0f;                                          // combined speed for world x/y/z as we reach target position

    public AnimationCurve offsetCurve;                                             // how much we will push the character forward/back/up/down as we get into position
    public float offsetCurveScale;                                                 // how far the character is pushed sideways by the offset curve

    private float offsetCurveScaleFinal;                                           // randomly multiply by offsetCurveScale by -1.0f or 1.0f
    private float launchDuration = 0.0f;                                           // how long it takes the projectile to move towards bounding volume
    private float pullStartHeight = 0.0f;                                          // character's height in world space when they are facing their destination
    private float pullDestinationHeight = 0.0f;                                    // character's height in world space when they are beneath their destination
    private float pullDuration = 0.0f;                                             // how long it takes to interpolate from pull start height  to pull destination height
    private float swingDuration = 0.0f;                                            // how long it takes to swing from the start to destination volume

    private float swingStartAngle = 0.0f;                                          // angle in radians around the target's destination where we'll start swing
    private float swingDestAngle;                                                  // angle in radians around the target's destination where we'll end swing
    /// <summary>
    /// Copied from the normal or tutorial beam length; Begin always resets it to the normal length,
    /// so InitialiseForTutorial must run after Begin to take effect.
    /// </summary>
    private float swingBeamLength = 0.0f;

    Player player = null;                                                          // player instance
    TrackObjectGrappleBeamPoint target = null;                                     // target in the scene

    State state = State.Launch;                                                    // current running state
    float stateTimer = 0.0f;                                                       // timer within the current state

    Vector3 beamEndPosition = Vector3.zero;                                        // position of beam end in world space when we are in LAUNCH state

    FollowCameraController followCamera;                                           // reference to the player's follow camera control

    [Header("Rope")]
    public Material ropeMaterial = null;                                           // material to apply to generated rope ribbon
    public Color ropeVertexColour;                                                 // vertex colour for all vertices in the generated rope ribbon
    public float ropeRadius = 0.25f;                                               // how far out from the "rope" to build the ribbon
    public float ropeTextureScale = 1.0f;                                          // how many world units of rope does the rope texture take?

    GameObject ropeInstance = null;                                                // instance of game object containing mesh renderer and mesh filter
    Mesh ropeMesh = null;                                                          // instance of mesh containing vertex data to be rendered
    MeshRenderer ropeMeshRenderer = null;                                          // mesh renderer with rope material

    Vector3[] ropeVertices = null;                                                 // vertex data for 8 vertices that will be placed around the "rope"
    Vector2[] ropeUVs = null;                                                      // uv coordinates for each of those vertices
    Color[] ropeColours = null;                                                    // colours for each of those vertices

    enum State
    {
        Launch,                                                                    // launching projectile towards target 
        Pull,                                                                      // pulling player towards target's destination volume
        Swing,                                                                     // swinging character around target point in nice arcs
        Fall                                                                       // releasing character from grapple beam; launching to position
    }

    void Awake()
    {
        isActive = false;
        speedMultiplier = 1.0f;
        type = PowerUpType.GrappleBeam;

        // Both instances are created once here and reused for every grapple, so Begin and End only
        // re-parent and toggle them.
        projectileInstance = GameObject.Instantiate(projectilePrefab);              // create instance and parent off the powerup
        projectileInstance.transform.SetParent(transform, false);
        projectileInstance.transform.SetActive(false);

        weaponInstance = GameObject.Instantiate(weaponPrefab);                      // create instance and parent off the powerup
        weaponInstance.transform.SetParent(transform, false);
        weaponInstance.transform.SetActive(false);

        // Builds the rope object before any Begin, which needs ropeInstance to exist when it
        // activates it.
        GenerateRopeMesh();                                                         // create a mesh instance to render our rope ribbon with
    }

    void OnDestroy()                                                                // remove the rope instance when this powerup is destroyed
    {
        if (ropeInstance != null)
        {
            Destroy(ropeMeshRenderer.sharedMaterial);                              // and the rope's own material and mesh
            Destroy(ropeMesh);
            Destroy(ropeInstance);
            ropeInstance = null;
        }
    }

    public void SetTarget(TrackObjectGrappleBeamPoint target)                      // called just before we make the powerup active
    {
        this.target = target;
    }

    public override void Begin()                                                   // power up is activated
    {
        // With no target set, nothing is activated and isActive stays false, so Update does
        // nothing.
        if (target != null)
        {
            state = State.Launch;
            stateTimer = 0.0f;
            // The track speed multiplier is held at zero while the projectile flies, so the runner
            // stops until the Pull state sets it to pullSpeed.
            speedMultiplier = 0.0f;
            isActive = true;

            player = GetComponent<Player>();

            // Needs a child named "LOCATOR_Weapon" on the player; the weapon position then serves
            // as the beam start for the rest of the sequence.
            weaponInstance.transform.SetParent(UnityUtil.FindChild(player.transform, "LOCATOR_Weapon").transform, false); // parent weapon instance to character locator
            weaponInstance.SetActive(true);                                                                    // activate weapon; hides it on the character to start with
            projectileInstance.SetActive(true);                                                                // activate projectile; character has left hand to start with

            AudioController.Play("Grapple_Fire");

            // Picks a random side for the sideways push, so the swing drifts left or right with
            // equal chance.
            offsetCurveScaleFinal = offsetCurveScale * (UnityEngine.Random.value < 0.5f ? 1.0f : -1.0f);

            Vector3 start = weaponInstance.transform.position;
            Vector3 destination = target.AttachmentPointWorldSpace((int)player.lane);
            // The launch time is distance over speed; for example, 20 units at a launchSpeed of 10
            // gives a 2 second launch. A launchSpeed of zero would make this infinite.
            launchDuration = Vector3.Magnitude(destination - start) / launchSpeed;

            swingBeamLength = beamLengthDuringSwing;

            // set interpolated camera profile
            followCamera = player.movement.followCameraController;
            followCamera.InterpolateToProfile(CameraProfileType.GrappleFire);

            ropeInstance.SetActive(true);
        }
        else
        {
            Debug.Log("[PowerUpGrappleBeam] no grapple target set");
        }
    }

    public override void End()                                                     // power up's duration is over
    {
        // The guard makes End safe to call twice; the Fall state calls it itself when the
        // character lands.
        if (isActive)
        {
            weaponInstance.transform.SetParent(transform, false);                  // re-parent weapon instance to power up
            weaponInstance.SetActive(false);                                       // hides weapon instance
            projectileInstance.SetActive(false);                                   // hides projectile instance

            isActive = false;

            // Dropping the target means SetTarget must be called again before the next Begin.
            target = null;                                                         // remove reference to target

            ropeInstance.SetActive(false);                                         // hide rope while we are falling
        }
    }

    public void InitialiseForTutorial()                                            // set any parameters that will give a nice tutorial experience
    {
        swingBeamLength = beamLengthDuringSwingTutorial;                           // with tutorialbeam down longer for push power to take us around the grapple point
    }

    public void Update()
    {
        if (isActive == false) return;

        // Every state reads the target and player, so only Begin may set isActive to true, and
        // only after both are set.
        stateTimer += Track.deltaTime;                                             // local state timer will process while track is not paused

        Vector3 weaponPosition = weaponInstance.transform.position;                // body position of character
        Vector3 attachPoint = target.AttachmentPointWorldSpace((int)player.lane);  // target's position in world space with player's lane offset

        switch (state)
        {
            case State.Launch:                                                     // launching a projectile from character location to target
                {
                    if (stateTimer >= launchDuration)                              // time to complete the projectile launch state?
                    {
                        state = State.Pull;
                        stateTimer = 0.0f;

                        // The pull ends on a point swingBeamLength away from the attach point, on
                        // the line from the attach point back toward the weapon.
                        Vector3 attachDirection = Vector3.Normalize(weaponPosition - attachPoint);  // direction from target to weapon
                        Vector3 pullDestination = attachPoint + attachDirection * swingBeamLength;  // position at the end of the beam rope in world space

                        pullStartHeight = player.transform.position.y;                                          // capture current height
                        // Subtracts the weapon's height above the character origin so the weapon,
                        // not the feet, ends at the beam end's height.
                        pullDestinationHeight = pullDestination.y - (weaponPosition.y - player.transform.position.y); // destination height is beam's desired height minus offset between character origin and weapon position in world space (character height * model scale)

                        float speed = player.endlessRunner.track.CurrentDifficultySpeed();
                        float multiplierSpeed = speed * pullSpeed;
                        // The duration uses the absolute world z of the pull end, which assumes
                        // the player sits near z = 0. A difficulty speed of zero would divide by
                        // zero.
                        pullDuration = Mathf.Abs(pullDestination.z) / multiplierSpeed;         // how long the pull state will take using character's speed

                        speedMultiplier = pullSpeed;

                        player.character.animator.SetTrigger("Grapple");

                        followCamera.InterpolateToProfile(CameraProfileType.GrapplePull);
                    }
                    else
                    {
                        beamEndPosition = Vector3.Lerp(weaponPosition, attachPoint, stateTimer / launchDuration);              // lerping for gizmos drawing
                        projectileInstance.transform.position = beamEndPosition;
                        projectileInstance.transform.LookAt(attachPoint);
                    }
                }
                break;

            case State.Pull:                                                       // pull player towards target's destination volume
                {
                    if (stateTimer >= pullDuration)                                // time to enter swing state?
                    {
                        state = State.Swing;
                        stateTimer = 0.0f;

                        Vector3 attachDirection = Vector3.Normalize(weaponPosition - attachPoint);  // direction from target to weapon
                        // The starting swing angle is measured from world forward; Acos gives a
                        // value from 0 to PI, so it has no left or right sign.
                        swingStartAngle = Mathf.Acos(Vector3.Dot(attachDirection, Vector3.forward));       // calculate angle between the two

                        swingDestAngle = Mathf.PI * 0.75f;                                          // fixed angle for swing point

                        // With the destination angle fixed at 0.75 PI, this is 0.25 PI, so the
                        // swing target lies about 0.707 of a beam length before the attach point
                        // in z. With a 2 unit beam, that is about 1.41 units.
                        float realSwingDestAngle = swingDestAngle - Mathf.PI * 0.5f;
                        float realBeamLength = Mathf.Sin(realSwingDestAngle) * swingBeamLength;
                        float swingTargetZ = attachPoint.z - realBeamLength;

                        float speed = player.endlessRunner.track.CurrentDifficultySpeed();
                        float multiplierSpeed = speed * swingSpeed;
                        swingDuration = Mathf.Abs(swingTargetZ) / multiplierSpeed;                   // how long the swing will take using character's speed

                        speedMultiplier = swingSpeed;

                        followCamera.InterpolateToProfile(CameraProfileType.GrappleSwing);
                    }
                    else
                    {
                        // The runner's height is overridden, not simulated, so gravity plays no
                        // part until the Fall state.
                        player.movement.OverrideHeight(Mathf.Lerp(pullStartHeight, pullDestinationHeight, stateTimer / pullDuration));            // adjust height so weapon aims at target

                        projectileInstance.transform.position = attachPoint;                                                // move projectile to target and send it with player

                        // Goes from 0 to -1 as the pull goes on, so the sideways offset grows to
                        // minus offsetCurveScaleFinal by the end of the pull.
                        float normalised = -Mathf.Clamp01(stateTimer / pullDuration);      // how far into this state, negated
                        float offset = normalised * offsetCurveScaleFinal;                  // push sideways as the pull goes on

                        player.movement.additionalHorizontalOffset = offset;
                    }
                }
                break;

            case State.Swing:                                                      // place character at correct height, swing around volume
                {
                    if (stateTimer >= swingDuration)                               // time to enter next state?
                    {
                        // Used as the landing z only when the target has no destination volume.
                        float targetZ = 5.0f;

                        if (target.destinationVolume != null)                      // make sure player adjusts center on destination volume
                        {
                            Vector3 pos = target.destinationVolume.transform.position;
                            targetZ = pos.z;                                       // store destination volume's center in Z we'll use after the fall
                        }

                        // The fall starts from the runner's current sideways offset and height, at
                        // z = 0 in the runner's frame, and aims for the centre lane at ground
                        // level.
                        fallLaunchPosition = new Vector3(player.movement.additionalHorizontalOffset, player.movement.position.y, 0.0f);
                        fallLaunchTarget = new Vector3(0.0f, 0.0f, targetZ);

                        BossHelpers.InitialiseParabola(fallLaunchPosition, fallLaunchTarget, ref fallLaunchDirectionXZ, ref fallLaunchSpeed, fallLaunchAngle, fallGravity);

                        state = State.Fall;
                        stateTimer = 0.0f;

                        followCamera.InterpolateToProfile(CameraProfileType.GrappleFall);

                        ropeInstance.SetActive(false);
                    }
                    else
                    {
                        float normalised = stateTimer / swingDuration;                                        // calculate angle to position character at
                        float angle = Mathf.Lerp(swingStartAngle, swingDestAngle, normalised);

                        // At the end angle of 0.75 PI, the runner hangs sin(0.75 PI), about 0.707
                        // beam lengths, below the attach point.
                        float height = swingBeamLength * Mathf.Sin(angle);
                        player.movement.OverrideHeight(attachPoint.y - height);                               // place character

                        projectileInstance.transform.position = attachPoint;                                  // move projectile to target and send it with player

                        // Maps the curve from the 0 to 1 range onto the -1 to 1 range, so a curve
                        // value of 0.5 means no sideways offset.
                        float swingNormalised = 2.0f * offsetCurve.Evaluate(Mathf.Clamp01(stateTimer / swingDuration)) - 1.0f;
                        float offset = swingNormalised * offsetCurveScaleFinal;                               // but oscillate local x with powerup and swing

                        player.movement.additionalHorizontalOffset = offset;
                    }
                }
                break;

            case State.Fall:                                                       // follow the launch parabola until the character lands
                {
                    Vector3 outPosition = BossHelpers.SolveParabola(fallLaunchPosition, fallLaunchDirectionXZ, fallLaunchSpeed, fallLaunchAngle, fallGravity, stateTimer);

                    // Landing is detected as the first frame where the parabola reaches height
                    // zero or below. The height is not clamped, so the frame before landing may
                    // sit slightly above the ground.
                    if (outPosition.y <= 0.0f)                                              // wait for character to land
                    {
                        player.movement.additionalHorizontalOffset = 0.0f;                  // remove additional local x offset
                        player.character.animator.Play("Run", 0, 0.0f);                     // reset animator to default state

                        End();
                    }
                    else
                    {
                        player.movement.OverrideHeight(outPosition.y);
                        player.movement.additionalHorizontalOffset = outPosition.x;                // land in correct position on launch target
                    }
                }
                break;
        }

        // The rope is refreshed even on the frame End runs; End has already hidden the rope object
        // by then.
        UpdateRopeMesh(weaponPosition, attachPoint);                                                // update the rope ribbon
    }

    public void GenerateRopeMesh()                                                                  // create our rope ribbon; call once during start
    {
        ropeMesh = new Mesh();
        ropeInstance = new GameObject();

        ropeInstance.name = "grapple_rope";

        MeshFilter meshFilter = ropeInstance.AddComponent<MeshFilter>();
        meshFilter.mesh = ropeMesh;

        ropeInstance.SetActive(false);
        ropeMeshRenderer = ropeInstance.AddComponent<MeshRenderer>();
        // Copies the material so each rope's renderer owns its own material instance.
        ropeMeshRenderer.sharedMaterial = new Material(ropeMaterial);

        // Two cross-sections of 4 vertices each, one at the weapon and one at the target. The 24
        // indices below make 8 triangles that join the two rings into a four-sided tube.
        ropeVertices = new Vector3[8];                  // ribbon cross-sections are quads with 4 verts a piece (we stitch verts across 4 cross-sections)
        ropeUVs = new Vector2[8];
        ropeColours = new Color[8];

        int[] triangleIndexData = new int[24] { 0, 1, 4, 1, 5, 4, 1, 2, 5, 2, 6, 5, 2, 3, 6, 3, 7, 6, 3, 0, 7, 0, 4, 7 };

        ropeMesh.vertices = ropeVertices;
        ropeMesh.triangles = triangleIndexData;
    }

    public void UpdateRopeMesh(Vector3 src, Vector3 dest)                                                       // move rope vertices to reflect new beam position
    {
        Vector3 normalised = Vector3.Normalize(dest - src);
        // The side vectors are built from world up. If the beam is exactly vertical, this cross
        // product is zero and normalising it gives a zero vector, so the tube collapses to a line.
        Vector3 up = Vector3.Normalize(Vector3.Cross(Vector3.up, normalised));
        Vector3 cross = Vector3.Normalize(Vector3.Cross(normalised, up));

        ropeVertices[0] = src + ropeRadius * cross;                                                             // move our circular cross-section to be centered on src position
        ropeVertices[1] = src + ropeRadius * up;
        ropeVertices[2] = src - ropeRadius * cross;
        ropeVertices[3] = src - ropeRadius * up;

        ropeVertices[4] = dest + ropeRadius * cross;                                                            // move our circular cross-section to be centered on dest position
        ropeVertices[5] = dest + ropeRadius * up;
        ropeVertices[6] = dest - ropeRadius * cross;
        ropeVertices[7] = dest - ropeRadius * up;

        float magnitude = Vector3.Magnitude(dest - src);
        // Sets how many times the texture repeats along the rope. For example, a rope of 6 units
        // with a scale of 2 repeats the texture 3 times. A scale of zero would divide by zero.
        float imageCount = magnitude / ropeTextureScale;
        ropeUVs[0].Set(0.0f, imageCount);
        ropeUVs[1].Set(1.0f / 4.0f, imageCount);
        ropeUVs[2].Set(2.0f / 4.0f, imageCount);
        ropeUVs[3].Set(3.0f / 4.0f, imageCount);
        ropeUVs[4].Set(0.0f, 0.0f);
        ropeUVs[5].Set(1.0f / 4.0f, 0.0f);
        ropeUVs[6].Set(2.0f / 4.0f, 0.0f);
        ropeUVs[7].Set(3.0f / 4.0f, 0.0f);

        for (int i = 0; i < ropeColours.Length; i++) ropeColours[i] = ropeVertexColour;

        ropeMesh.vertices = ropeVertices;
        ropeMesh.uv = ropeUVs;
        ropeMesh.colors = ropeColours;
        ropeMesh.RecalculateBounds();
    }

    public void OnDrawGizmos()
    {
        if (isActive)
        {
            switch (state)
            {
                case State.Launch:                                                                          // draw line where we're tracking end of rope using our lerp
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawLine(weaponInstance.transform.position, beamEndPosition);
                    }
                    break;

                case State.Pull:                                                                            // draw straight line from character to destination
                    {
                        Gizmos.color = Color.green;
                        Gizmos.DrawLine(weaponInstance.transform.position, target.AttachmentPointWorldSpace((int)player.lane));
                    }
                    break;

                case State.Swing:                                                                           // draw straight line from character to destination
                    {
                        Gizmos.color = Color.blue;
                        Gizmos.DrawLine(weaponInstance.transform.position, target.AttachmentPointWorldSpace((int)player.lane));
                    }
                    break;
            }
        }
    }
}
