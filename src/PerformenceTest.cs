/*
 * Static references to several scene objects, reachable from anywhere.
 */
using UnityEngine;

public static class PerformenceTest
{
    public static GameObject cockpit;
    public static GameObject cockpitSeat;
    public static GameObject leftPanel;
    public static GameObject buttonsLeft;
    public static GameObject dissonace;
}
