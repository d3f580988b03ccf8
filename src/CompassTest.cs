/*
 * Holds references for a compass arrow, a gyro arrow and a debug label, plus a fixed 90-degree
 * pitch correction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CompassTest : MonoBehaviour
{
  public Transform compassArrow;
  public Transform gyroArrow;
  private bool locationServiceStarted;
  private float timeStamp;
  private bool isSrart;

  public TMP_Text debugText;
  private Quaternion rotationCorrection = Quaternion.Euler(90, 0, 0);
}
