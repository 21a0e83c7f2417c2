/*
 * Pairs a thruster material with an original color value.
 */
using UnityEngine;

public class ThrusterMatInfo {
  public ThrusterMatInfo() {
  }

  public Material Mat;
  public Color OrigColor;
}
