/*
 * Orbits the camera around the active planet, or around the origin at distance 200 when none is
 * active. Keyboard and mouse drag change a target rotation, the scroll wheel changes a zoom level,
 * and each frame the actual rotation, zoom and position are eased toward their targets through
 * Utils.Damp. A left click that barely moves the mouse selects the planet nearest the click ray,
 * and a right click asks the active planet to transfer. GUI code marks screen rectangles through
 * BlockMouseRect so mouse input over them is ignored; the list is cleared at the end of every
 * LateUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public float RotationSpeed = 180.0f;
    public float MouseRotationSpeed = 10.0f;
    public float ZoomSpeed = 2.0f;
    public float ZoomExp = 5.0f;
    public float MinOffset = 1.0f;
    public Quaternion TargetRotation = Quaternion.identity;
    public Vector3 TargetPosition = Vector3.zero;
    public float Zoom;
    public float TargetZoom;
    public float PositionDamping;
    public bool MouseRotate;
    public bool MouseSelect;
    public float AccumulatedRotation;
    public GUISkin _GUISkin;

    /// <summary>
    /// Static copy of the inspector skin, refreshed each frame so other components' OnGUI code can
    /// read it without a reference to this camera.
    /// </summary>
    static public GUISkin GUISkin;

    static public float TimePlayed = 0.0f;
    /// <summary>
    /// Screen rectangles in GUI coordinates, with the origin at the top left, that block mouse
    /// input for the current frame.
    /// </summary>
    static private List<Rect> _blockedRects = new List<Rect>();

    void Start()
    {
        GUISkin = _GUISkin;
        TargetRotation = transform.rotation;
        TargetPosition = transform.position;
        TimePlayed = 0.0f;
    }

	void LateUpdate ()
    {
        GUISkin = _GUISkin;
        var dt = Time.deltaTime;
        TimePlayed += dt;
        if (Input.GetKey(KeyCode.W))
            TargetRotation *= Quaternion.Euler(RotationSpeed * dt, 0.0f, 0.0f);
        if (Input.GetKey(KeyCode.S))
            TargetRotation *= Quaternion.Euler(-RotationSpeed * dt, 0.0f, 0.0f);
        if (Input.GetKey(KeyCode.A))
            TargetRotation *= Quaternion.Euler(0.0f, -RotationSpeed * dt, 0.0f);
        if (Input.GetKey(KeyCode.D))
            TargetRotation *= Quaternion.Euler(0.0f, RotationSpeed * dt, 0.0f);

        if (MouseRotate)
        {
            var mouseX = Input.GetAxis("Mouse X");
            var mouseY = Input.GetAxis("Mouse Y");
            TargetRotation *= Quaternion.Euler(-mouseY * MouseRotationSpeed, mouseX * MouseRotationSpeed, 0.0f);
            AccumulatedRotation += Mathf.Abs(mouseX) + Mathf.Abs(mouseY);
            // A drag with less than 0.5 total axis movement still counts as a click, so releasing
            // the button can select a planet.
            MouseSelect = AccumulatedRotation < 0.5f;
        }

        // Mouse input counts only when the pointer is on screen and no GUI control is holding the
        // mouse.
        bool mouseOver = (Input.mousePosition.x >= 0.0f && Input.mousePosition.x <= Screen.width && Input.mousePosition.y >= 0.0f && Input.mousePosition.y <= Screen.height) && GUIUtility.hotControl == 0;
        for (int i = 0; i < _blockedRects.Count; i++)
        {
            var mousePos = Input.mousePosition;
            // Input.mousePosition has its origin at the bottom left while GUI rectangles use the
            // top left, so y is flipped before the test.
            mousePos.y = Screen.height - mousePos.y;
            if (_blockedRects[i].Contains(mousePos))
                mouseOver = false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (mouseOver)
            {
                MouseRotate = true;
                MouseSelect = true;
                AccumulatedRotation = 0.0f;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            MouseRotate = false;
            if (MouseSelect)
            {
                if (mouseOver)
                    SelectPlanet(Input.mousePosition);
            }
            MouseSelect = false;
        }

        if (Input.GetMouseButtonDown(1) && Planet.ActivePlanet != null)
        {
            Planet.ActivePlanet.Transfer();
        }

        transform.rotation = Utils.Damp(transform.rotation, TargetRotation, 0.1f, dt);

        if (mouseOver)
            TargetZoom = Mathf.Clamp01(TargetZoom - Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed);

        Zoom = Utils.Damp(Zoom, TargetZoom, 0.2f, dt);
        // Maps the 0..1 zoom level exponentially to extra distance: zoom 0 adds 0 and zoom 1 with
        // ZoomExp 5 adds about 147.4, so scrolling is fine-grained up close.
        float distance = Mathf.Exp(Zoom * ZoomExp) - 1.0f;

        // SelectPlanet sets this to 1 and it eases back toward 0 here; it is passed as the damping
        // argument when the position is eased toward TargetPosition below.
        PositionDamping = Utils.Damp(PositionDamping, 0.0f, 0.1f, dt);

        var activePlanet = Planet.ActivePlanet;
        var planetPosition = Vector3.zero;
        float offset = 200.0f;
        if (activePlanet != null)
        {
            planetPosition = activePlanet.transform.position;
            offset = activePlanet.Radius + MinOffset;
        }

        // Keeps the camera on the line behind the focus point along its current view direction, at
        // the planet radius plus MinOffset plus the zoom distance.
        TargetPosition = planetPosition + transform.rotation * new Vector3(0.0f, 0.0f, -(offset + distance));
        transform.position = Utils.Damp(transform.position, TargetPosition, PositionDamping, dt);

        // Clears the rectangles after use; GUI code registers them again during the next frame's
        // OnGUI.
        ResetBlockedMouseRects();
    }

    public static void BlockMouseRect(Rect rect)
    {
        _blockedRects.Add(rect);
    }

    public static void ResetBlockedMouseRects()
    {
        _blockedRects.Clear();
    }

    bool SelectPlanet(Vector2 screenPosition)
    {
        var planets = GameObject.FindObjectsOfType<Planet>();
        var ray = camera.ScreenPointToRay(screenPosition);
        Planet closestPlanet = null;
        float closestAngle = float.MaxValue;
        for (int i = 0; i < planets.Length; i++)
        {
            var planet = planets[i];
            if (planet.Destroyed)
                continue;

            // Chooses by the angle between the click ray and the direction to each planet's
            // centre, not by a ray hit, so a click near a planet still selects it.
            var angle = Vector3.Angle(ray.direction, planet.transform.position - ray.origin);
            if (angle < closestAngle)
            {
                closestPlanet = planet;
                closestAngle = angle;
            }
        }
        // Returns true only when the selection changes; clicking the already active planet leaves
        // the camera damping untouched.
        if (closestPlanet != null &&
            closestPlanet != Planet.ActivePlanet)
        {
            Planet.ActivePlanet = closestPlanet;
            PositionDamping = 1.0f;
            return true;
        }
        return false;
    }
}
