/*
 * Simulates one planet of a star system each frame and draws its labels and control panel with
 * Unity's immediate-mode GUI. Update moves the planet along its orbit and rates its Quality and
 * burn and thaw times against the Star. While Population is positive it then runs the economy
 * (Live) and ship planning (Reach); otherwise an empty planet's stocks wither (Decay). Resources
 * are extracted into Materials, which pay upkeep first and are then spent to grow Science,
 * Industry and Population by three focus shares that the Normalize methods keep summing to 1.
 * Transfer and Depart spawn ShipTemplate copies carrying cargo, and the static ActivePlanet picks
 * which planet's OnGUI draws the full side panels.
 */
using UnityEngine;

public class Planet : MonoBehaviour
{

    /**** STATIC ****/
    public static Planet ActivePlanet;

    /**** GRAPHICS ****/
    static public Color ScienceColor = Color.Lerp(Color.white, Color.blue, 0.5f);
    static public Color IndustryColor = Color.Lerp(Color.white, Color.red, 0.5f);
    static public Color PopulationColor = Color.Lerp(Color.white, Color.green, 0.5f);
    static public Color BurningColor = new Color(1f, 100/255f, 0f);
    static public Color SafeColor = new Color(202/255f, 202/255f, 202/255f);
    static public Color FrozenColor = new Color(118/255f, 214/255f, 223/255f);
    static public Color ResourcesColor = new Color(171 / 255f, 169 / 255f, 110 / 255f);
    static public Color MaterialsColor = new Color(253 / 255f, 175 / 255f, 35 / 255f);
    static public Color ShipColor = new Color(149 / 255f, 118 / 255f, 159 / 255f);

    /**** CELESTIAL ****/
    public Star Star;
    /// <summary>
    /// Prefab cloned by Transfer and Depart for each ship sent.
    /// </summary>
    public Ship ShipTemplate;
    /// <summary>
    /// Only a DefaultPlanet can take ActivePlanet in Start, and only when no planet holds it yet.
    /// </summary>
    public bool DefaultPlanet;
    /// <summary>
    /// Raised to the stability powers below, it scales both conversion efficiencies, so at 0 they
    /// drop to 0.
    /// </summary>
    public float Stability = 1f; // 0: erratic, 1: stable

    /**** ECONOMY ****/
    public float Science; // produce materials (increased by resources and industry), offers big efficiency boost
    public float Industry; // produce materials (increased by resources), offers small efficiency boost
    public float Population; // consume materials, boost many functions, needed to do anything
    /// <summary>
    /// Shares of spent materials turned into each stock; the Normalize methods keep the three
    /// summing to 1, so the defaults split growth evenly.
    /// </summary>
    public float ScienceFocus = 1f / 3;
    public float IndustryFocus = 1f / 3;
    public float PopulationFocus = 1f / 3;
    /// <summary>
    /// The Speed fields in this group are per-second rates passed through Utils.Damp for the panel;
    /// the stocks themselves advance by per-frame amounts computed in Live and Decay.
    /// </summary>
    public float ScienceSpeed; // rate of change for Science
    public float IndustrySpeed; // rate of change for Industry
    public float PopulationSpeed; // rate of change for Population
    /// <summary>
    /// Result of SolveFutureQuad, negative infinity when the current trend never empties the stock;
    /// the panel shows N/A for any value not above 0.
    /// </summary>
    public float ResourcesExhaustETA; // time before Resources runs out at this rate
    public float ResourcesSpeed; // resource change per unit time
    public float ResourcesAcceleration; // resource speed change per unit time
    /// <summary>
    /// Weighted sum of the stocks times ExtractResourceFactor; with the default multipliers only
    /// Industry extracts.
    /// </summary>
    public float ExtractResourcesSpeed; // resource extraction from local crust per unit of time
    /// <summary>
    /// Set by the Resources slider between 0 and 1 to throttle extraction.
    /// </summary>
    public float ExtractResourceFactor = 1f;
    public float ExtractResourcesScienceMultiplier = 0;
    public float ExtractResourcesPopulationMultiplier = 0;
    public float ExtractResourcesIndustryMultiplier = 1;
    // Transforms resources to materials depending on industry and science and boosted by all factors
    public float TransformResourcesEfficiency; // resource to material efficiency
    public float TransformResourcesStabilityPow = 0.5f; // efficiency multiplier per stability
    public float TransformResourcesQualityPow = 0.3f; // efficiency multiplier per star quality
    public float TransformResourcesScienceMultiplier = 0.01f; // science contribution per point
    public float TransformResourcesIndustryMultiplier = 1; // industry contribution per point
    public float TransformResourcesPopulationMultiplier = 0; // population contribution per point
    public float TransformResourcesBaseEfficiency = 0.3f; // efficiency with 0 science and industry
    public float NewMaterialsSpeed; // material gain per unit time
    public float AllocateMaterialsSpeed; // use materials speed
    /// <summary>
    /// Set by the Materials slider between 0 and 1; scales the per-second allocation limit.
    /// </summary>
    public float AllocatedMaterialsFactor = .9f; // apply allocate speed
    public float AllocatedMaterialsSpeed; // rate of use of materials
    /// <summary>
    /// Weights turning the stocks into the per-second materials allocation limit; by default a
    /// person counts four times as much as a unit of Science or Industry.
    /// </summary>
    public float AllocateMaterialsIndustryMultiplier = .25f;
    public float AllocateMaterialsScienceMultiplier = .25f;
    public float AllocateMaterialsPopulationMultiplier = 1;
    public float UseMaterialsEfficiency; // material to science, industry and population efficiency
    public float UseMaterialsStabilityPow = 0.5f; // efficiency multiplier per stability
    public float UseMaterialsQualityPow = 0.3f; // efficiency multiplier per star quality
    public float UseMaterialsBaseEfficiency = 0.3f; // efficiency with 0 science and industry
    /// <summary>
    /// Has no initializer, so Industry adds nothing to the material-use efficiency unless set in
    /// the inspector.
    /// </summary>
    public float UseMaterialsIndustryMultiplier; // industry contribution per point
    public float UseMaterialsScienceMultiplier = 0.01f; // science contribution per point
    public float UseMaterialsPopulationMultiplier = 0.01f; // population contribution per point
    public float MaterialsSpeed; // material gain (use material speed) per unit time
    public float MaterialsAcceleration; // material speed change per unit time
    /// <summary>
    /// Per-second total computed in Live; Decay sets it to 0.
    /// </summary>
    public float MaterialsUpkeep; // Materials required
    /// <summary>
    /// Sustain costs are paid per unit of each stock; maintenance costs apply only to the Science
    /// or Industry in excess of Population.
    /// </summary>
    public float SustainPopulationCost = 0.05f;
    public float SustainIndustryCost = 0.01f;
    public float SustainScienceCost = 0.01f;
    public float IndustryMaintenanceCost = 0.1f;
    public float ScienceMaintenanceCost = 0.1f;
    /// <summary>
    /// Per-second losses added on top of the upkeep share; in Live they apply only while materials
    /// fall short.
    /// </summary>
    public float BasePopulationDecay = 0.2f;
    public float BaseIndustryDecay = 0.1f;
    public float BaseScienceDecay = 0.1f;
    public float MaterialsExhaustETA; // time before Materials runs out at this rate

    /**** SHIP ****/
    public float ShipRange; // how far the ship can travel
    /// <summary>
    /// ShipRange is Radius plus ShipRangeBase plus the weighted stocks raised to ShipRangeExp; see
    /// Reach.
    /// </summary>
    public float ShipRangeBase = 30f;
    public float ShipRangeExp = 0.9f;
    public float ShipRangeScienceMultiplier = 1;
    public float ShipRangeIndustryMultiplier = 0;
    public float ShipRangePopulationMultiplier = 0;
    public float ShipCapacity; // effectiveness of cargo
    /// <summary>
    /// No initializer, so capacity starts from 0 plus the powered stock term.
    /// </summary>
    public float ShipCapacityBase;
    public float ShipCapacityExp = 1.1f;
    public float ShipCapacityScienceMultiplier = 0;
    public float ShipCapacityIndustryMultiplier = 1;
    public float ShipCapacityPopulationMultiplier = 0;
    /// <summary>
    /// Fraction of the build left: 1 right after a launch, counting down to 0 when a ship may
    /// leave.
    /// </summary>
    public float ShipCooldown = 1; // since last departure
    /// <summary>
    /// Seconds a full build takes, recomputed in Reach between ShipMinCooldown and ShipMaxCooldown.
    /// </summary>
    public float ShipCooldownDuration = 1;
    public float ShipMinCooldown = 2f;
    public float ShipMaxCooldown = 30f;
    /// <summary>
    /// Scales the cooldown score; a higher score moves ShipCooldownDuration toward ShipMinCooldown.
    /// </summary>
    public float ShipCooldownFactor = 1;
    public float ShipCooldownScienceMultiplier = 0.01f;
    public float ShipCooldownIndustryMultiplier = 0;
    public float ShipCooldownPopulationMultiplier = 0;
    public float ShipETA; // when we can send another ship
    // Amount of each resource being shipped to the aim target. Multiple of these go to the ship capacity.
    public float ShipScience; // part of hold we want to fill with this resource
    public float ShipIndustry;
    public float ShipPopulation;
    public float ShipMaterials;
    /// <summary>
    /// Caps each planned cargo at this share of the planet's stock; 1 allows taking all of it.
    /// </summary>
    public float ShipGlobalFill = 1;
    public float ShipScienceFill = 1f;
    public float ShipIndustryFill;
    /// <summary>
    /// The population and materials fills are set by panel sliders and are shares of ship capacity,
    /// not of the stock.
    /// </summary>
    public float ShipPopulationFill = 0.2f;
    public float ShipMaterialsFill = 1;
    public float ShipPopulationEncumbrance = 1; // per person, space taken on ship
    public float ShipMaterialsEncumbrance = .5f; // per material unit, space taken on ship
    /// <summary>
    /// Transfer lerps the flight time between these by 1/(1 + Science × ShipFlightDurationExp), so
    /// more Science moves it toward the minimum.
    /// </summary>
    public float ShipMinFlightDuration = 2;
    public float ShipMaxFlightDuration = 10;
    public float ShipFlightDurationExp = 0.005f;
    public Planet ShipAim; // aim at another planet
    /// <summary>
    /// Surface-to-surface gap to ShipAim refreshed in Reach; Transfer and the send button require
    /// it to be within ShipRange.
    /// </summary>
    public float ShipAimDistance; // effective distance
    public float ShipAimSpeed; // current approach speed
    public float ShipAimETA; // when the ship will arrive

    /**** ORBIT ****/
    public float Radius = 7; // let's try bigger planets, it feels better!
    /// <summary>
    /// Distance from the Star kept by Orbit; SetAim and the fallback search in AimClosest compare
    /// these radii between planets.
    /// </summary>
    public float OrbitRadius = 200;
    public float OrbitAngle; // display purpose: designates the angle in degrees on the circle
    /// <summary>
    /// Seconds per revolution; the trail lasts this long.
    /// </summary>
    public float OrbitDuration = 30f;
    public float OrbitTime; // actual orbit time, when it reaches OrbitDuration, angle is back to initial position.
	// With a negative orbit duration, the planet orbits clockwise rather than counter-clockwise.
    public float DayDuration = 10f;
    public float DayTime;
    /// <summary>
    /// Axis tilted 15 degrees about Z from up; Orbit aims the planet along it before adding the day
    /// rotation.
    /// </summary>
    public Vector3 DayAxis = Quaternion.Euler(0, 0, 15) * Vector3.up; // right handed

    /**** INIT ****/
    public float Resources = 100;
    public float Materials; // scientist process them
    public float UnfreezeETA; // planet that are too far are frozen
    public float BurnETA; // the nearer the sun, the hotter the worlds is.
    public float Quality = 1; // 0: burnt, 1: safe
    /// <summary>
    /// Falloff rates for Quality beyond the freeze radius and inside the burn radius; larger values
    /// drop Quality faster with distance.
    /// </summary>
    public float FreezeExp = 0.1f;
    public float BurnExp = 0.5f;
    public bool Destroyed; // dramatic exit, fade out and cannot be used anymore

    /**** DISPLAY ****/
    public float DisplayDamping = 0.05f;
    /// <summary>
    /// Counts down from 1 after Explode and drives the light intensity; below 0 the GameObject is
    /// destroyed.
    /// </summary>
    public float FadeValue;
    public float FadeSpeed = 1;
    /// <summary>
    /// Static, so scroll positions and detail toggles persist when another planet becomes active.
    /// </summary>
    private static Vector2 _leftScroll;
    private static Vector2 _rightScroll;
    private static bool _resourcesDetail = false;
    private static bool _materialsDetail = false;
	/// <summary>
	/// Set once by the EVACUATE button; Start resets it, so loading the scene again re-enables the
	/// button.
	/// </summary>
	public static bool Evacuated = false;

    void Start()
    {
        if (DefaultPlanet && ActivePlanet == null)
        {
            ActivePlanet = this;
        }

        // Scale is twice Radius; the collider and light below are sized from Radius too.
        transform.localScale = Vector3.one * Radius * 2;
        // Places the planet from OrbitTime before the first Orbit call, relative to the parent
        // rather than the Star.
        transform.localPosition = Quaternion.Euler(0, OrbitTime / OrbitDuration * 360, 0) * Vector3.forward * OrbitRadius;
        // Collider radius is in local units and gets multiplied by the 2 × Radius scale: Radius 7
        // gives about 5.29 locally, roughly 74 in the world with an unscaled parent, far wider
        // than the planet.
        GetComponent<SphereCollider>().radius = 1 + 30 / Radius;
        light.range = Radius * 8;
        TrailRenderer trail = GetComponent<TrailRenderer>();
        if (trail != null)
        {
            // Abs because OrbitDuration may be negative; the trail spans one full orbit either
            // way.
            trail.time = Mathf.Abs(OrbitDuration);
        }
		// Clears the static flag left over from a previous scene load.
		Evacuated = false;
        
        // With the default thirds every focus stays at one third; other inspector values get
        // rescaled so the three sum to 1.
        NormalizeFromPopulation(); // initialize focus
    }

    void Update()
    {
        // A destroyed planet only fades until Fade destroys it.
        if (Destroyed)
        {
            Fade(Time.deltaTime);
            return;
        }

        Orbit(Time.deltaTime);

        // Orbit can call Explode, so Destroyed is checked again before simulating.
        if (Destroyed)
        {
            return;
        }

        // Live and Reach need people; an empty planet only loses its stocks in Decay, which also
        // clears its ship state.
        if (Population > 0)
        {
            Live(Time.deltaTime);
            Reach(Time.deltaTime);
        }
        else
        {
            Decay(Time.deltaTime);
        }
    }

    void Explode()
    {
        // FadeSpeed 0.1 makes the fade from 1 to below 0 take about 10 seconds; the mesh is hidden
        // at once while the light fades.
        Destroyed = true;
        FadeValue = 1;
        FadeSpeed = .1f;

        renderer.enabled = false;

        // Clearing ActivePlanet hides the side panels instead of showing a dead planet.
        if (ActivePlanet == this)
        {
            ActivePlanet = null;
        }
    }

    void Fade(float dt)
    {
        FadeValue -= dt * FadeSpeed;
        if (light != null)
        {
            light.intensity = FadeValue;
        }
        // Unity performs the actual destruction at the end of the frame.
        if (FadeValue < 0)
        {
            Destroy(gameObject);
        }
    }

    void Orbit(float dt)
    {
        // Looked up lazily each frame until a Star exists.
        if (Star == null)
        {
            Star = FindObjectOfType<Star>();
        }

        if (Star == null)
        {
            return;
        }

        // Should happen once, but it's accumulate ETA calculation, so whatever.
        float dist = (transform.position - Star.transform.position).magnitude;

        // Distances from the planet centre to the burn and freeze spheres, each a multiple of the
        // Star's radius: a negative burningDist means inside the burn zone, a positive
        // freezingDist means beyond the freeze zone.
        float burningDist = dist - Star.BurnRadiusMultiplier * Star.Radius;
        float freezingDist = dist - Star.FreezeRadiusMultiplier * Star.Radius;
        // Quality is 1 between the two spheres and falls off exponentially outside: freezingDist
        // 10 with FreezeExp 0.1 gives e^-1 ≈ 0.37, and burningDist -2 with BurnExp 0.5 gives the
        // same.
        Quality = freezingDist > 0 ? Mathf.Exp(-freezingDist * FreezeExp) : (burningDist < 0 ? Mathf.Exp(burningDist * BurnExp) : 1);
        // solve x, x >= 0, f(x) = a x^2 + b x + c = 0
        BurnETA = SolveFutureQuad(Star.ExpansionAcceleration * 0.5f * Star.BurnRadiusMultiplier, Star.ExpansionSpeed * Star.BurnRadiusMultiplier, -burningDist);
        // Same for the freeze sphere: positive while the planet is still beyond it, which the
        // panel shows as FROZEN with this countdown.
        UnfreezeETA = SolveFutureQuad(Star.ExpansionAcceleration * 0.5f * Star.FreezeRadiusMultiplier, Star.ExpansionSpeed * Star.FreezeRadiusMultiplier, -freezingDist);

        OrbitTime += dt;
        // The double modulo keeps the angle in [0, 360) for negative durations too: OrbitTime 45
        // with OrbitDuration -30 gives -540, then -180, then 180.
        OrbitAngle = ((OrbitTime / OrbitDuration * 360) % 360 + 360) % 360;
        // Position is rebuilt from the Star's position each frame, so the planet follows a moving
        // Star; AimClosest reads OrbitAngle for targeting.
        transform.position = Star.transform.position + Quaternion.Euler(0, OrbitAngle, 0) * Vector3.forward * OrbitRadius;

        DayTime += dt;
        // Aims the planet along DayAxis, then spins it one full turn per DayDuration.
        transform.localRotation = Quaternion.LookRotation(DayAxis) * Quaternion.Euler(0, 0, DayTime / DayDuration * 360);
        // Light dims with Quality, so burnt or frozen planets look dark; after Explode, Fade takes
        // over the light.
        light.intensity = Quality;

        // Touching the Star's surface destroys the planet; dist was measured before this frame's
        // move.
        if (dist < Star.Radius + Radius)
        {
            Explode();
        }
    }

    /// <summary>
    /// Returns the smallest non-negative root of a x² + b x + c = 0, or negative infinity when
    /// there is none. With a near zero it solves the linear case, where b = 0 makes the division
    /// yield an infinity or NaN and only positive infinity passes the check. A near-zero
    /// discriminant takes the single root. Example: a = 1, b = -3, c = 2 has roots 1 and 2 and
    /// returns 1.
    /// </summary>
    float SolveFutureQuad(float a, float b, float c)
    {
        float solution;
        if (Mathf.Abs(a) < float.Epsilon)
        {
            solution = -c / b;
            return solution >= 0 ? solution : float.NegativeInfinity;
        }

        float discriminant = b * b - 4 * a * c;
        if (discriminant < 0)
        {
            return float.NegativeInfinity;
        }

        if (Mathf.Abs(discriminant) <= float.Epsilon)
        {
            solution = -b / (2 * a);
            return solution >= 0 ? solution : float.NegativeInfinity;
        }

        float candidate1 = (-b - Mathf.Sqrt(discriminant)) / (2 * a);
        float candidate2 = (-b + Mathf.Sqrt(discriminant)) / (2 * a);
        // Takes the smaller root when both are non-negative, else whichever one is; the final
        // check rejects the case where both are negative.
        float result = candidate1 >= 0 ? (candidate2 >= 0 ? Mathf.Min(candidate1, candidate2) : candidate1) : candidate2;
        return result >= 0 ? result : float.NegativeInfinity;
    }

    /// <summary>
    /// Runs while Population is 0 or less: extraction and material flow stop, stocks shrink and
    /// every ship field resets. Each stock loses its share of the total upkeep plus its base decay,
    /// capped at what is left. Example with Science 10 and nothing else: science upkeep is 10 ×
    /// 0.01 + 10 × 0.1 = 1.1 per second, all of the total, so Science loses 1.1 + 0.1 = 1.2 per
    /// second.
    /// </summary>
    void Decay(float dt)
    {
        ExtractResourcesSpeed = 0;
        TransformResourcesEfficiency = 0;
        ResourcesAcceleration = 0;
        ResourcesSpeed = 0;
        ResourcesExhaustETA = float.PositiveInfinity;
        NewMaterialsSpeed = 0;

        float scienceMaterialsUpkeep = Science * SustainScienceCost + (Science - Population) * ScienceMaintenanceCost;
        float industryMaterialsUpkeep = Industry * SustainIndustryCost + (Industry - Population) * IndustryMaintenanceCost;
        float populationMaterialsUpkeep = Population * SustainPopulationCost;
        // Upkeep is not charged from Materials here; it only sets the loss rates, and Materials
        // stays as it is.
        MaterialsUpkeep = 0;

        float totalDecayMaterialsUpkeep = scienceMaterialsUpkeep + industryMaterialsUpkeep + populationMaterialsUpkeep;
        float totalDecayMaterialsLossRate = totalDecayMaterialsUpkeep * dt;
        // When the total upkeep times dt is not above float.Epsilon, all three losses are 0, base
        // decay included.
        float scienceLoss = totalDecayMaterialsLossRate > float.Epsilon ? Mathf.Min(totalDecayMaterialsLossRate * scienceMaterialsUpkeep / totalDecayMaterialsUpkeep + BaseScienceDecay * dt, Science) : 0; // because they feed it last
        float industryLoss = totalDecayMaterialsLossRate > float.Epsilon ? Mathf.Min(totalDecayMaterialsLossRate * industryMaterialsUpkeep / totalDecayMaterialsUpkeep + BaseIndustryDecay * dt, Industry) : 0; // because they feed it second
        float populationLoss = totalDecayMaterialsLossRate > float.Epsilon ? Mathf.Min(totalDecayMaterialsLossRate * populationMaterialsUpkeep / totalDecayMaterialsUpkeep + BasePopulationDecay * dt, Population) : 0; // because they feed it first

        AllocateMaterialsSpeed = 0;
        UseMaterialsEfficiency = 0;
        AllocatedMaterialsSpeed = 0;
        MaterialsSpeed = 0;
        MaterialsAcceleration = 0;

        // These are per-frame amounts; dividing by dt below gives the per-second rates shown on
        // the panel.
        float scienceSpeed = -scienceLoss;
        float industrySpeed = -industryLoss;
        float populationSpeed = -populationLoss;

        // animate display
        ScienceSpeed = Utils.Damp(ScienceSpeed, scienceSpeed / dt, DisplayDamping, dt);
        IndustrySpeed = Utils.Damp(IndustrySpeed, industrySpeed / dt, DisplayDamping, dt);
        PopulationSpeed = Utils.Damp(PopulationSpeed, populationSpeed / dt, DisplayDamping, dt);

        // apply change
        Science += scienceSpeed;
        Industry += industrySpeed;
        Population += populationSpeed;

        // briser la flotte spatiale
        ShipRange = 0;
        ShipCapacity = 0;
        ShipScience = 0;
        ShipIndustry = 0;
        ShipPopulation = 0;
        ShipMaterials = 0;
        // A full build is required once the planet has people again.
        ShipCooldown = 1;
        ShipETA = 0;
        ShipAim = null;
        ShipAimSpeed = 0;
        ShipAimDistance = 0;
        ShipAimETA = 0;
    }

    /// <summary>
    /// Advances one populated frame in a fixed order: extract Resources into Materials, pay upkeep,
    /// then spend an allocation from what remains to grow the three stocks. Because upkeep is paid
    /// first, growth only gets the materials it leaves. Stocks change by per-frame amounts; the
    /// Speed and Acceleration fields only hold passed-through per-second rates for the panel and
    /// the ETAs.
    /// </summary>
    void Live(float dt)
    {
        // With the default multipliers, Industry 20 and factor 1 draw 20 Resources per second.
        ExtractResourcesSpeed = (Industry * ExtractResourcesIndustryMultiplier
                                + Science * ExtractResourcesScienceMultiplier
                                + Population * ExtractResourcesPopulationMultiplier) * ExtractResourceFactor;

        float totalTransform = Industry * TransformResourcesIndustryMultiplier
                                + Science * TransformResourcesScienceMultiplier
                                + Population * TransformResourcesPopulationMultiplier;
        // Efficiency rises from the base toward 1 as the weighted stocks grow, then scales by the
        // Stability and Quality powers: base 0.3 and total 1 give 0.3 + 0.7 × 0.5 = 0.65 at full
        // Stability and Quality.
        TransformResourcesEfficiency = (TransformResourcesBaseEfficiency + (1 - TransformResourcesBaseEfficiency) * totalTransform / (1 + totalTransform))
                                       * Mathf.Pow(Stability, TransformResourcesStabilityPow)
                                       * Mathf.Pow(Quality, TransformResourcesQualityPow);

        // apply change
        // one must consume all fuel to get all materials
        float resourcesAllocated = Mathf.Min(Resources, ExtractResourcesSpeed * dt);
        Resources -= resourcesAllocated;

        // animate display
        float newResourcesSpeed = Utils.Damp(ResourcesSpeed, -resourcesAllocated / dt, DisplayDamping, dt);
        ResourcesAcceleration = Utils.Damp(ResourcesAcceleration, (newResourcesSpeed - ResourcesSpeed) / dt, DisplayDamping, dt);
        ResourcesSpeed = newResourcesSpeed;
        // Solves Resources + speed·t + acc/2·t² = 0: 100 Resources at -5 per second with no
        // acceleration gives 20 seconds.
        ResourcesExhaustETA = SolveFutureQuad(ResourcesAcceleration * 0.5f, ResourcesSpeed, Resources);

        float newMaterials = resourcesAllocated * TransformResourcesEfficiency;
        Materials += newMaterials;
        NewMaterialsSpeed = Utils.Damp(NewMaterialsSpeed, newMaterials / dt, DisplayDamping, dt);

        // Maintenance loss
        float scienceMaterialsUpkeep = Science * SustainScienceCost + Mathf.Max(0, Science - Population) * ScienceMaintenanceCost;
        float industryMaterialsUpkeep = Industry * SustainIndustryCost + Mathf.Max(0, Industry - Population) * IndustryMaintenanceCost;
        float populationMaterialsUpkeep = Population * SustainPopulationCost;
        MaterialsUpkeep = scienceMaterialsUpkeep + industryMaterialsUpkeep + populationMaterialsUpkeep;

        float materialsUpkeep = MaterialsUpkeep * dt;
        // When upkeep exceeds the stock, all Materials are spent and the unpaid part becomes
        // materialsLost.
        bool missing = materialsUpkeep > Materials;
        float materialsConsumed = Mathf.Min(Materials, materialsUpkeep);
        Materials -= materialsConsumed;
        float materialsLost = materialsUpkeep - materialsConsumed;

        // Each stock loses the shortfall weighted by its part of MaterialsUpkeep plus its base
        // decay, capped at its current value; nothing is lost while upkeep is fully paid.
        float scienceLoss = missing ? Mathf.Min(materialsLost * scienceMaterialsUpkeep / MaterialsUpkeep + BaseScienceDecay * dt, Science) : 0; // because they feed it last
        float industryLoss = missing ? Mathf.Min(materialsLost * industryMaterialsUpkeep / MaterialsUpkeep + BaseIndustryDecay * dt, Industry) : 0; // because they feed it second
        float populationLoss = missing ? Mathf.Min(materialsLost * populationMaterialsUpkeep / MaterialsUpkeep + BasePopulationDecay * dt, Population) : 0; // because they feed it first

        // Per-second limit on materials spent for growth: Population 100 with no Science or
        // Industry gives 100, times the default 0.9 factor, 90 per second.
        float materialsTransferLimit = Population * AllocateMaterialsPopulationMultiplier
                                        + Industry * AllocateMaterialsIndustryMultiplier
                                        + Science * AllocateMaterialsScienceMultiplier;
        AllocateMaterialsSpeed = materialsTransferLimit * AllocatedMaterialsFactor;
        float totalLife = Industry * UseMaterialsIndustryMultiplier
                            + Science * UseMaterialsScienceMultiplier
                            + Population * UseMaterialsPopulationMultiplier;
        // Same shape as the transform efficiency: base plus the rest scaled by total/(1 + total),
        // times the Stability and Quality powers.
        UseMaterialsEfficiency = (UseMaterialsBaseEfficiency + (1 - UseMaterialsBaseEfficiency) * totalLife / (1 + totalLife))
                                    * Mathf.Pow(Stability, UseMaterialsStabilityPow)
                                    * Mathf.Pow(Quality, UseMaterialsQualityPow);
        // Drawn after upkeep, so it is capped by what upkeep left.
        float allocatedMaterialsConsumed = Mathf.Min(Materials, AllocateMaterialsSpeed * dt);
        Materials -= allocatedMaterialsConsumed;

        AllocatedMaterialsSpeed = Utils.Damp(AllocatedMaterialsSpeed, allocatedMaterialsConsumed / dt, DisplayDamping, dt);

        // Net material rate combines production, growth spending and the paid part of upkeep.
        float newMaterialsSpeed = Utils.Damp(MaterialsSpeed, (newMaterials - allocatedMaterialsConsumed - materialsConsumed) / dt, DisplayDamping, dt);
        MaterialsAcceleration = Utils.Damp(MaterialsAcceleration, (newMaterialsSpeed - MaterialsSpeed) / dt, DisplayDamping, dt);
        MaterialsSpeed = newMaterialsSpeed;
        MaterialsExhaustETA = SolveFutureQuad(MaterialsAcceleration * 0.5f, MaterialsSpeed, Materials);
        
        // The focuses sum to 1, so the three gains together equal the spent materials times
        // efficiency, before shortfall losses are subtracted.
        float scienceSpeed = ScienceFocus * allocatedMaterialsConsumed * UseMaterialsEfficiency - scienceLoss;
        float industrySpeed = IndustryFocus * allocatedMaterialsConsumed * UseMaterialsEfficiency - industryLoss;
        float populationSpeed = PopulationFocus * allocatedMaterialsConsumed * UseMaterialsEfficiency - populationLoss;

        // animate display
        ScienceSpeed = Utils.Damp(ScienceSpeed, scienceSpeed / dt, DisplayDamping, dt);
        IndustrySpeed = Utils.Damp(IndustrySpeed, industrySpeed / dt, DisplayDamping, dt);
        PopulationSpeed = Utils.Damp(PopulationSpeed, populationSpeed / dt, DisplayDamping, dt);

        // apply change
        Science += scienceSpeed;
        Industry += industrySpeed;
        Population += populationSpeed;
    }

    /// <summary>
    /// Runs after Live each populated frame to size the next ship, plan its cargo, count down the
    /// build and keep a target in ShipAim with a gap and arrival estimate. It only plans; nothing
    /// leaves the planet until Transfer.
    /// </summary>
    void Reach(float dt)
    {
        // CRUISE
        ShipRange = Population > 0 ? Radius + ShipRangeBase + Mathf.Pow(Science * ShipRangeScienceMultiplier
                            + Industry * ShipRangeIndustryMultiplier
                            + Population * ShipRangePopulationMultiplier, ShipRangeExp) : 0;
        // With the defaults capacity is Industry^1.1, so Industry 10 gives about 12.6.
        ShipCapacity = ShipCapacityBase + Mathf.Pow(Science * ShipCapacityScienceMultiplier
                            + Industry * ShipCapacityIndustryMultiplier
                            + Population * ShipCapacityPopulationMultiplier, ShipCapacityExp);
        float capacityLeft = ShipCapacity;

        // All Science and no Industry, matching the fixed sliders on the panel.
        ShipScience = Science;
        ShipIndustry = 0;
        // People load first: capacity 10, fill 0.2 and encumbrance 1 allow at most 2 people; the
        // remaining 8 capacity with fill 1 and encumbrance 0.5 then allows 16 Materials.
        ShipPopulation = Mathf.Min(capacityLeft * ShipPopulationFill / ShipPopulationEncumbrance, Population * ShipGlobalFill); // entire population can be removed at once (though it would create instability)
        capacityLeft -= ShipPopulation * ShipPopulationEncumbrance;
        ShipMaterials = Mathf.Min(capacityLeft * ShipMaterialsFill / ShipMaterialsEncumbrance, Materials * ShipGlobalFill);

        // SHIP CONSTRUCTION TIME
        float shipETACooldownFactor = Science * ShipCooldownScienceMultiplier + Industry * ShipCooldownIndustryMultiplier + Population * ShipCooldownPopulationMultiplier;
        float cooldownPow = 1 - Mathf.Clamp01(shipETACooldownFactor * ShipCooldownFactor / (1 + shipETACooldownFactor * ShipCooldownFactor));
        ShipCooldownDuration = Mathf.Lerp(ShipMinCooldown, ShipMaxCooldown, cooldownPow);
        // Progress is kept as a fraction, so a changed duration rescales the time left instead of
        // restarting it.
        ShipCooldown = Mathf.Clamp01(ShipCooldown - dt / ShipCooldownDuration);
        // Fraction left times duration, passed through Utils.Damp for the BUILDING SHIP countdown.
        ShipETA = Utils.Damp(ShipETA, ShipCooldown * ShipCooldownDuration, DisplayDamping, dt);

        // HYPERSPACE ENGINES
        // ETA calculation
        if (ShipAim != null && ShipAim.Destroyed)
        {
            ShipAim = null;
        }
        // Retargets every frame; SetAim(1) runs only when AimClosest found nothing and no target
        // remains.
        AimClosest();
        if (ShipAim == null)
        {
            SetAim(1);
        }
        if (ShipAim != null)
        {
            // Gap between surfaces, not centres.
            float distance = (ShipAim.transform.position - transform.position).magnitude - ShipAim.Radius - Radius;
            // Rate of change of the gap, negative while closing in; AimClosest and SetAim zero it
            // when the target changes.
            ShipAimSpeed = Utils.Damp(ShipAimSpeed, (distance - ShipAimDistance) / dt, DisplayDamping, dt);
            ShipAimDistance = distance;
            float distanceLeft = distance - ShipRange;
            // Gap beyond ShipRange divided by the approach rate; the sign follows ShipAimSpeed.
            ShipAimETA = Utils.Damp(ShipAimETA, Mathf.Abs(distanceLeft) / ShipAimSpeed, DisplayDamping, dt);
        }
    }

    /// <summary>
    /// Searches every living planet for the one within ShipRange, by straight-line centre distance,
    /// whose orbital angle is nearest this planet's. If none qualifies it retries comparing only
    /// the difference in orbit radii with ShipRange. A new pick resets the tracked speed, gap and
    /// ETA; when nothing qualifies the current ShipAim stays.
    /// </summary>
    void AimClosest()
    {
        Planet closest = null;
        Planet[] planets = FindObjectsOfType<Planet>();
        float distanceScore = float.MaxValue;
        for (int i = 0; i < planets.Length; ++i) {
            Planet other = planets[i];
            if (other == this || other.Destroyed) {
                continue;
            }
            float distance = (other.transform.position - transform.position).magnitude;
            // DeltaAngle gives the shortest signed difference, so 350 and 10 degrees are 20 apart.
            float angle = Mathf.Abs(Mathf.DeltaAngle(other.OrbitAngle, OrbitAngle));
            if (distance < ShipRange && angle < distanceScore) {
                closest = other;
                distanceScore = angle;
            }
        }
        if (closest == null) {
            distanceScore = float.MaxValue;
            for (int i = 0; i < planets.Length; ++i) {
                Planet other = planets[i];
                if (other == this || other.Destroyed) {
                    continue;
                }
                float angle = Mathf.Abs(Mathf.DeltaAngle(other.OrbitAngle, OrbitAngle));
                float orbit = Mathf.Abs(other.OrbitRadius - OrbitRadius);
                if (orbit < ShipRange && angle < distanceScore) {
                    closest = other;
                    distanceScore = angle;
                }
            }
        }

        if (closest != ShipAim && closest != null)
        {
            ShipAim = closest;
            ShipAimETA = 0;
            ShipAimSpeed = 0;
            ShipAimDistance = 0;
        }
    }

    /// <summary>
    /// Picks the living planet whose orbit radius is nearest on one side of the current target's
    /// orbit, or of this planet's when there is no target: direction 1 looks outward, -1 inward.
    /// Equal orbits never qualify, since the product must be strictly negative. Example: from orbit
    /// 200 with others at 150, 260 and 300, direction 1 picks 260.
    /// </summary>
    void SetAim(int direction = 1)
    {
        Planet closest = null;
        Planet[] planets = FindObjectsOfType<Planet>();
        float distanceScore = float.MaxValue;
        float currentOrbitRadius = ShipAim != null ? ShipAim.OrbitRadius : OrbitRadius;
        for (int i = 0; i < planets.Length; ++i)
        {
            Planet other = planets[i];
            if (other == this || other.Destroyed)
            {
                continue;
            }
            float orbitDiff = currentOrbitRadius - other.OrbitRadius;
            if (orbitDiff * direction < 0) {
                if (Mathf.Abs(orbitDiff) < distanceScore) {
                    distanceScore = Mathf.Abs(orbitDiff);
                    closest = other;
                }
            }
        }
        if (closest != ShipAim && closest != null) {
            ShipAim = closest;
            ShipAimETA = 0;
            ShipAimSpeed = 0;
            ShipAimDistance = 0;
        }
    }

    /// <summary>
    /// Sends every person, all Materials and a copy of Science away on an untargeted ship, leaving
    /// the planet deserted; it is called directly or through Invoke by name from the EVACUATE
    /// button. The score goes to EndScreen first, using the values before they are zeroed.
    /// </summary>
    public void Depart()
    {
        if (Population <= 0)
        {
            return;
        }

        EndScreen endScreen = FindObjectOfType<EndScreen>();
        if (endScreen != null) {
            endScreen.Submit(Population, Materials, Science);
            endScreen.ShowScores = true;
        }

        Ship ship = Instantiate(ShipTemplate) as Ship;
        ship.Aim = null;
        ship.Star = Star;
        ship.Science = Science;
        ship.Industry = 0;
        ship.Population = Population;
        ship.Materials = Materials;
        Population = 0;
        Materials = 0;

        Vector3 position = transform.position;
        // Rotates the outward direction by 90 degrees about Y, the sign following OrbitDuration,
        // to point along the orbit.
        Quaternion orbitDirection = Quaternion.LookRotation(position.normalized) * Quaternion.Euler(0, 90 * Mathf.Sign(OrbitDuration), 0); // left handed planet rotation goes counterclockwise
        // Orbital speed is circumference over period: orbit 200 with period 30 gives about 41.9
        // units per second, and the ship launches 5 faster.
        float orbitSpeed = Mathf.PI * OrbitRadius * 2 / Mathf.Abs(OrbitDuration);
        // Starts on the surface along the direction of motion.
        ship.FlightStartPosition = position + orbitDirection * Vector3.forward * Radius;
        ship.PerceivedVelocity = orbitDirection * Vector3.forward * (orbitSpeed + 5);
        // Ships are grouped under a GameObject named Ships when one exists; otherwise they stay at
        // the scene root.
        GameObject shipContainer = GameObject.Find("Ships");
        if (shipContainer != null) {
            ship.transform.parent = shipContainer.transform;
        }
    }

    /// <summary>
    /// Launches the cargo planned by Reach toward ShipAim; it does nothing without a target, before
    /// the build finishes or while the gap exceeds ShipRange. Only Population and Materials are
    /// deducted from the planet; Science is copied onto the ship.
    /// </summary>
    public void Transfer()
    {
        if (ShipAim == null || ShipCooldown > 0 || ShipAimDistance > ShipRange)
        {
            return;
        }

        Ship ship = Instantiate(ShipTemplate) as Ship;
        ship.Aim = ShipAim;
        ship.Star = Star;
        ship.Science = ShipScience;
        ship.Industry = ShipIndustry;
        ship.Population = ShipPopulation;
        ship.Materials = ShipMaterials;
        Population -= ShipPopulation;
        Materials -= ShipMaterials;

        Vector3 position = transform.position;
        Vector3 dif = ShipAim.transform.position - position;
        Vector3 ship_dir = dif.normalized;
        ship.FlightStartPosition = position + ship_dir * Radius;
        ship.PerceivedVelocity = ship_dir;
        // Speed is the inverse of a flight time: Science 200 gives 1/(1 + 1) = 0.5, a 6-second
        // flight and speed 1/6.
        ship.FlightSpeed = 1f / Mathf.Lerp(ShipMinFlightDuration, ShipMaxFlightDuration, Mathf.Clamp01(1 / (1 + Science * ShipFlightDurationExp)));
        // Restarts the build, which Reach counts down.
        ShipCooldown = 1;
        GameObject shipContainer = GameObject.Find("Ships");
        if (shipContainer != null) {
            ship.transform.parent = shipContainer.transform;
        }
    }

    /// <summary>
    /// Adds + before non-negative rates; DisplayAmount supplies any minus sign, so 2.5 becomes
    /// +2.50/s.
    /// </summary>
    public static string DisplaySpeed(float speed)
    {
        return string.Format("{0}{1}/s", speed >= 0 ? "+" : string.Empty, DisplayAmount(speed));
    }

    /// <summary>
    /// Percent of the magnitude after a space or a minus: 0.654 becomes a space followed by 65%.
    /// </summary>
    public static string DisplayRatio(float amount)
    {
        return string.Format("{0}{1:0}%", amount >= 0 ? " " : "-", Mathf.Abs(amount * 100));
    }

    /// <summary>
    /// Short form by magnitude: 2,500,000 becomes 2.5 mil, 12,345 becomes 12k, 42.7 becomes 43 and
    /// 5 becomes 5.00. Mathf.Sign returns 1 for 0, so zero prints as 0.00 with no minus.
    /// </summary>
    public static string DisplayAmount(float amount)
    {
        float sign = Mathf.Sign(amount);
        amount = Mathf.Abs(amount);
        if (amount >= 1E12f)
        {
            return string.Format("{0}{1:0.0} tri", sign >= 0 ? string.Empty : "-", amount / 1E12f);
        }
        if (amount >= 1E9)
        {
            return string.Format("{0}{1:0.0} bil", sign >= 0 ? string.Empty : "-", amount / 1E9f);
        }
        if (amount >= 1E6)
        {
            return string.Format("{0}{1:0.0} mil", sign >= 0 ? string.Empty : "-", amount / 1E6f);
        }
        if (amount >= 10000)
        {
            return string.Format("{0}{1:0}k", sign >= 0 ? string.Empty : "-", amount / 1000);
        }
        if (amount >= 10)
        {
            return string.Format("{0}{1:0}", sign >= 0 ? string.Empty : "-", amount);
        }
        return string.Format("{0}{1:0.00}", sign >= 0 ? string.Empty : "-", amount);
    }

    /// <summary>
    /// Minutes and seconds, both floored: 125.7 becomes 2:05.
    /// </summary>
    static public string DisplayTime(float time)
    {
        return string.Format("{0:F0}:{1:00}", Mathf.Floor(time / 60), Mathf.Floor(time) % 60);
    }

    /// <summary>
    /// Draws the small stock labels beside this planet on screen, for every planet whether active
    /// or not.
    /// </summary>
    void DrawGameUI()
    {
        if (Destroyed)
        {
            return;
        }

        // Raycast knows about the tutorial
        Vector3 position = transform.position;
        Vector3 look = Camera.main.transform.position - position;
        // Only layer 8 is tested; anything on it between the planet and the camera hides the
        // labels.
        if (Physics.Raycast(position, look.normalized, look.magnitude, 1 << 8))
        {
            return;
        }

        GUI.depth = 1;
        Transform t = Camera.main.transform;
        // Anchors at the planet's lower-right edge as seen from the camera and skips drawing when
        // that point is behind the camera.
        Vector3 planetEdge = position + t.rotation * new Vector3(1, -1, 0) * Radius;
        if (Vector3.Dot(planetEdge - t.position, t.forward) < 0)
        {
            return;
        }

        Vector2 positionOnScreen = GUIUtility.ScreenToGUIPoint(Camera.main.WorldToScreenPoint(planetEdge));
        // Screen points count y from the bottom while GUI rects count from the top.
        positionOnScreen.y = Screen.height - positionOnScreen.y;
        float minAmountToDisplay = 0.0001f;
        GUILayout.BeginArea(new Rect(positionOnScreen.x, positionOnScreen.y, 100, 70));
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUI.color = ScienceColor;
        // Only positive stocks get a label, while Resources always takes a line, shown as - once
        // under 0.0001.
        if (Science > 0)
        {
            GUILayout.Label(DisplayAmount(Science), "gameLabel");
        }
        GUI.color = IndustryColor;
        if (Industry > 0)
        {
            GUILayout.Label(DisplayAmount(Industry), "gameLabel");
        }
        GUI.color = PopulationColor;
        if (Population > 0)
        {
            GUILayout.Label(DisplayAmount(Population), "gameLabel");
        }
        GUI.color = MaterialsColor;
        if (Materials > 0)
        {
            GUILayout.Label(DisplayAmount(Materials), "gameLabel");
        }
        GUI.color = ResourcesColor;
        GUILayout.Label(Resources > minAmountToDisplay ? DisplayAmount(Resources) : "-", "gameLabel");
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Every planet draws its labels; only ActivePlanet then draws the left panel with stocks,
    /// sliders and ship controls and the right panel with game controls. Slider changes write
    /// straight into this planet's fields, which Live and Reach read on the next frame.
    /// </summary>
    void OnGUI()
    {
        Color oldColor = GUI.color;
        GUI.skin = GameCamera.GUISkin;
        DrawGameUI();

        if (ActivePlanet != this) // outside of UI limits
        {
            return;
        }
        
        GUI.depth = 0;
        float firstColumnWidth = 220;
        float labelWidth = 100;
        float valueWidth = 96;
        if (Destroyed)
        {
            return;
        }

        GUI.color = oldColor;
        Rect area = new Rect(2, 2, firstColumnWidth, Screen.height - 4);
        GUILayout.BeginArea(area);
        if (Event.current.type == EventType.Layout)
        {
            // The rect is passed to GameCamera during the layout event only, once per GUI pass.
            GameCamera.BlockMouseRect(area);
        }
        GUILayout.BeginVertical(GUI.skin.box);
        // Edits the GameObject's name directly.
        name = GUILayout.TextField(name);
        GUILayout.Space(10);
        _leftScroll = GUILayout.BeginScrollView(_leftScroll);
        // FROZEN while the freeze sphere has yet to reach the planet, else SAFE with the time
        // before burning, else BURNING.
        if (UnfreezeETA > 0)
        {
            GUI.color = FrozenColor;
            GUILayout.Label("FROZEN", "center");
            GUILayout.Label(DisplayTime(UnfreezeETA), "center");
        }
        else if (BurnETA > 0)
        {
            GUI.color = SafeColor;
            GUILayout.Label("SAFE", "center");
            GUILayout.Label(DisplayTime(BurnETA), "center");
        }
        else
        {
            GUI.color = BurningColor;
            GUILayout.Label("BURNING!", "center");
        }
        GUILayout.Space(10);
        
        // A deserted planet shows read-only values with no sliders or ship controls.
        if (Population <= 0)
        {
            GUI.color = PopulationColor;
            GUILayout.Label("DESERTED", "center");
            GUILayout.Space(10);
            GUI.color = ResourcesColor;
            if (Resources > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Resources", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplayAmount(Resources), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
            }
            else
            {
                GUILayout.Label("EXHAUSTED", "center");
            }
            GUILayout.Space(5);
            GUI.color = MaterialsColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Materials", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Materials), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.Space(5);
            GUI.changed = false;
			
            GUI.color = ScienceColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Science", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Science), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.Space(5);
            GUI.changed = false;
            GUI.color = IndustryColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Industry", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Industry), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.Space(5);
        }
        else
        {
            GUI.color = ResourcesColor;
            if (Resources > 0)
            {
                GUILayout.BeginHorizontal();
                // The toggle opens efficiency, time left and the extraction throttle.
                _resourcesDetail = GUILayout.Toggle(_resourcesDetail, "Resources", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplayAmount(Resources), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                if (_resourcesDetail)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Efficiency", GUILayout.Width(labelWidth));
                    GUILayout.Label(DisplayRatio(TransformResourcesEfficiency), "value", GUILayout.Width(valueWidth));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Time left", GUILayout.Width(labelWidth));
                    GUILayout.Label(ResourcesExhaustETA > 0 ? DisplayTime(ResourcesExhaustETA) : "N/A", "value", GUILayout.Width(valueWidth));
                    GUILayout.EndHorizontal();
                    // Writes the throttle Live applies to extraction on the next frame.
                    ExtractResourceFactor = GUILayout.HorizontalSlider(ExtractResourceFactor, 0, 1);
                }
                GUILayout.BeginHorizontal();
                GUILayout.Label("Extracted", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplaySpeed(ResourcesSpeed), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
            }
            else
            {
                GUILayout.Label("EXHAUSTED", "center");
            }
            GUILayout.Space(10);
            GUI.color = MaterialsColor;
            GUILayout.BeginHorizontal();
            _materialsDetail = GUILayout.Toggle(_materialsDetail, "Materials", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Materials), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            if (_materialsDetail)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Produced", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplaySpeed(NewMaterialsSpeed), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Upkeep", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplaySpeed(-MaterialsUpkeep), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Transformed", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplaySpeed(-AllocatedMaterialsSpeed), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Efficiency", GUILayout.Width(labelWidth));
                GUILayout.Label(DisplayRatio(UseMaterialsEfficiency), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Time left", GUILayout.Width(labelWidth));
                GUILayout.Label(MaterialsExhaustETA > 0 ? DisplayTime(MaterialsExhaustETA) : "N/A", "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                // Writes the share of the allocation limit Live spends on growth.
                AllocatedMaterialsFactor = GUILayout.HorizontalSlider(AllocatedMaterialsFactor, 0, 1);
                GUILayout.EndHorizontal();
            }
            GUILayout.BeginHorizontal();
            GUILayout.Label("Change", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplaySpeed(MaterialsSpeed), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            // GUI.changed is cleared before each focus slider, so only that slider's move triggers
            // its Normalize call, which rescales the other two.
            GUI.changed = false;
            GUI.color = ScienceColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Science", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Science), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            ScienceFocus = GUILayout.HorizontalSlider(ScienceFocus, 0, 1, GUILayout.Width(labelWidth));
            GUILayout.Label(DisplaySpeed(ScienceSpeed), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            if (GUI.changed)
            {
                NormalizeFromScience();
            }
            GUILayout.Space(10);
            GUI.changed = false;
            GUI.color = IndustryColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Industry", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Industry), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            IndustryFocus = GUILayout.HorizontalSlider(IndustryFocus, 0, 1, GUILayout.Width(labelWidth));
            GUILayout.Label(DisplaySpeed(IndustrySpeed), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            if (GUI.changed)
            {
                NormalizeFromIndustry();
            }
            GUILayout.Space(10);
            GUI.changed = false;
            GUI.color = PopulationColor;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Population", GUILayout.Width(labelWidth));
            GUILayout.Label(DisplayAmount(Population), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            PopulationFocus = GUILayout.HorizontalSlider(PopulationFocus, 0, 1, GUILayout.Width(labelWidth));
            GUILayout.Label(DisplaySpeed(PopulationSpeed), "value", GUILayout.Width(valueWidth));
            GUILayout.EndHorizontal();
            if (GUI.changed)
            {
                NormalizeFromPopulation();
            }
            GUILayout.Space(10);
            GUI.color = ShipColor;
            if (Population > 0)
            {
                // Fixed height keeps the layout steady when switching between the building and
                // ready views.
                GUILayout.BeginVertical(GUILayout.Height(90));
                GUILayout.FlexibleSpace();
                if (ShipCooldown > 0)
                {
                    GUILayout.Label("BUILDING SHIP", "center");
                    GUILayout.Label(DisplayTime(ShipETA), "center");
                }
                else
                {
                    GUILayout.Label("SHIP", "center");
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Range", GUILayout.Width(labelWidth));
                    GUILayout.Label(DisplayAmount(ShipRange), "value", GUILayout.Width(valueWidth));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Cooldown", GUILayout.Width(labelWidth));
                    GUILayout.Label(DisplayTime(ShipCooldownDuration), "value", GUILayout.Width(valueWidth));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Size", GUILayout.Width(labelWidth));
                    GUILayout.Label(DisplayAmount(ShipCapacity), "value", GUILayout.Width(valueWidth));
                    GUILayout.EndHorizontal();
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
                GUI.color = ScienceColor;
                GUILayout.BeginHorizontal();
                // Disabled sliders fixed at 1 and 0 mirror Reach loading all Science and no
                // Industry.
                GUI.enabled = false;
                GUILayout.HorizontalSlider(1, 0, 1, GUILayout.Width(labelWidth));
                GUILayout.Label(string.Format("{0:0}%", Science > 0 ? ShipScience / Science * 100 : 0), "value", GUILayout.Width(valueWidth));
                GUI.enabled = true;
                GUILayout.EndHorizontal();
                GUI.color = IndustryColor;
                GUILayout.BeginHorizontal();
                GUI.enabled = false;
                GUILayout.HorizontalSlider(0, 0, 1, GUILayout.Width(labelWidth));
                GUILayout.Label(string.Format("{0:0}%", Industry > 0 ? ShipIndustry / Industry * 100 : 0), "value", GUILayout.Width(valueWidth));
                GUI.enabled = true;
                GUILayout.EndHorizontal();
                GUI.color = PopulationColor;
                GUILayout.BeginHorizontal();
                // These two sliders write the capacity shares Reach uses next frame.
                ShipPopulationFill = GUILayout.HorizontalSlider(ShipPopulationFill, 0, 1, GUILayout.Width(labelWidth));
                GUILayout.Label(string.Format("{0:0}%", Population > 0 ? ShipPopulation / Population * 100 : 0), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUI.color = MaterialsColor;
                GUILayout.BeginHorizontal();
                ShipMaterialsFill = GUILayout.HorizontalSlider(ShipMaterialsFill, 0, 1, GUILayout.Width(labelWidth));
                GUILayout.Label(string.Format("{0:0}%", Materials > 0 ? ShipMaterials / Materials * 100 : 0), "value", GUILayout.Width(valueWidth));
                GUILayout.EndHorizontal();
                GUILayout.Space(5);
                GUI.color = ShipColor;
                // Enabled under the cooldown and range conditions Transfer also checks.
                GUI.enabled = ShipCooldown <= 0 && ShipAimDistance < ShipRange;
                if (GUILayout.Button("SEND SHIP"))
                {
                    Transfer();
                }
                GUI.enabled = true;
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndArea();

        // Right
        Planet[] planets = FindObjectsOfType<Planet>();
        GUI.color = oldColor;
        area = new Rect(Screen.width - firstColumnWidth - 2, 2, firstColumnWidth, 206);
        GUILayout.BeginArea(area, GUI.skin.box);
        if (Event.current.type == EventType.Layout)
        {
            GameCamera.BlockMouseRect(area);
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Reset"))
        {
            // Reloads the scene named Game, restarting from scratch.
            Application.LoadLevel("Game");
        }
        if (GUILayout.Button("Hide"))
        {
            // Clears ActivePlanet, so no planet draws panels until another is chosen.
            ActivePlanet = null;
        }
        // Mute maps to volume 0 and unmute to full volume 1.
        bool mute = AudioListener.volume <= 0;
        bool newMute = GUILayout.Toggle(mute, "Mute", "button");
        if (mute != newMute)
        {
            AudioListener.volume = newMute ? 0 : 1;
        }
        if (GUILayout.Button("?"))
        {
            Tutorial t = FindObjectOfType<Tutorial>();
            if (t != null)
            {
                t.Open();
            }
        }
        GUILayout.EndHorizontal();
        // The button shows the inverse of PlanetDecorator.Decorate, so pressed means decorations
        // off.
        PlanetDecorator.Decorate = !GUILayout.Toggle(!PlanetDecorator.Decorate, "No decorations", "button");
        GUILayout.BeginHorizontal();
        // Sets the global time scale, which scales Time.deltaTime for every planet's simulation.
        if (GUILayout.Button("x.2"))
        {
            Time.timeScale = .2f;
        }
        if (GUILayout.Button("x1"))
        {
            Time.timeScale = 1;
        }
        if (GUILayout.Button("x2"))
        {
            Time.timeScale = 2;
        }
        if (GUILayout.Button("x5"))
        {
            Time.timeScale = 5;
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        _rightScroll = GUILayout.BeginScrollView(_rightScroll);
        GUI.color = oldColor;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Time played", GUILayout.Width(labelWidth));
        GUILayout.Label(DisplayTime(GameCamera.TimePlayed), "value", GUILayout.Width(valueWidth));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Sun radius", GUILayout.Width(labelWidth));
        GUILayout.Label(Star.Radius.ToString("F2"), "value", GUILayout.Width(valueWidth));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Expansion", GUILayout.Width(labelWidth));
        GUILayout.Label(DisplaySpeed(Star.ExpansionSpeed), "value", GUILayout.Width(valueWidth));
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        // Disabled after use, so evacuation can start only once per scene load.
        GUI.enabled = !Evacuated;
        bool newEvac = GUILayout.Toggle(Evacuated, !Evacuated ? "EVACUATE" : "EVACUATING", "button");
        GUI.enabled = true;
		// Clears EndScreen, then every living planet, this one included, calls Depart after a
		// random delay of 0 to 1 second; Invoke finds Depart by name, so the method must keep that
		// name.
		if (newEvac && !Evacuated) {
			Evacuated = true;
			EndScreen endScreen = FindObjectOfType<EndScreen>();
			if (endScreen != null) {
				endScreen.Clear();
			}
			for (int i = 0; i < planets.Length; ++i) {
				Planet planet = planets[i];
				if (planet.Destroyed) {
					continue;
				}
                planet.Invoke("Depart", Mathf.Lerp(0, 1, Random.value));
			}
		}
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Clamps the Science focus to 0..1 and splits the rest between Industry and Population in
    /// their previous ratio, or evenly when both are near 0. Example: Science 0.5, Industry 0.2,
    /// Population 0.6 give Industry 0.5 × 0.2/0.8 = 0.125 and Population 0.375.
    /// </summary>
    void NormalizeFromScience()
    {
        ScienceFocus = Mathf.Clamp01(ScienceFocus);
        float leave = 1 - ScienceFocus;
        IndustryFocus = leave * ((PopulationFocus < float.Epsilon && IndustryFocus < float.Epsilon) ? 0.5f : IndustryFocus / (PopulationFocus + IndustryFocus));
        PopulationFocus = leave - IndustryFocus;
    }

    /// <summary>
    /// Same with Industry held, rescaling Science and Population.
    /// </summary>
    void NormalizeFromIndustry()
    {
        IndustryFocus = Mathf.Clamp01(IndustryFocus);
        float leave = 1 - IndustryFocus;
        ScienceFocus = leave * ((ScienceFocus < float.Epsilon && PopulationFocus < float.Epsilon) ? 0.5f : ScienceFocus / (ScienceFocus + PopulationFocus));
        PopulationFocus = leave - ScienceFocus;
    }

    /// <summary>
    /// Same with Population held, rescaling Industry and Science; Start calls it so the initial
    /// focuses sum to 1.
    /// </summary>
    void NormalizeFromPopulation()
    {
        PopulationFocus = Mathf.Clamp01(PopulationFocus);
        float leave = 1 - PopulationFocus;
        IndustryFocus = leave * ((ScienceFocus < float.Epsilon && IndustryFocus < float.Epsilon) ? 0.5f : IndustryFocus / (ScienceFocus + IndustryFocus));
        ScienceFocus = leave - IndustryFocus;
    }
}
