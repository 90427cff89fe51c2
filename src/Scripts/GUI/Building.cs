/*
 * Grows the object from a tiny starting scale toward FinalScale each frame and keeps its base at
 * FinalOffset along its local up axis. After BuildTime seconds the component destroys itself, so
 * scale and position stop updating.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public Mesh Mesh;
    public Material ActiveMaterial;
    public Material InactiveMaterial;

    public Vector3 StartingScale = Vector3.one * 0.001f;
    public float MinAmountToBuild = 10.0f;
    public float Damping = 0.5f;
    public float BuildTime = 20.0f;
    public float NewBuildFactor = 0.5f;
    public float MinRadius = 0.01f;
    public float MaxRadius = 0.1f;
    public float RadiusExp = 0.2f;
    public float MaxRadiusFactor = 0.3f;
    public AnimationCurve RadiusDistribution = new AnimationCurve();
    public float MinHeight = 0.02f;
    public float MaxHeight = 1.5f;
    public float HeightExp = 0.4f;
    public AnimationCurve HeightDistribution = new AnimationCurve();
    public float HeightOffset = 0.5f;
    public float PitchPow = 0.7f;
    public Vector3 FinalScale;
    public float FinalOffset;
    float _destroyTime;

    void Start()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = StartingScale;
        _destroyTime = Time.time + BuildTime;
    }

    void Update()
    {
        var dt = Time.deltaTime;
        transform.localScale = Utils.Damp(transform.localScale, FinalScale, Damping, dt);
        // Places the centre half the current height above FinalOffset so the base stays put while
        // it grows: with FinalOffset 1 and scale y 0.4, the centre sits 1.2 along the rotated up
        // axis.
        transform.localPosition = transform.localRotation * Vector3.up * (FinalOffset + transform.localScale.y * 0.5f);
        if (Time.time > _destroyTime)
            Destroy(this);
    }
}
