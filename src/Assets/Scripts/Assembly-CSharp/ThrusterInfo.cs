/*
 * Holds one thruster's particle system and light together with the particles' original color
 * gradient.
 */
using UnityEngine;

public class ThrusterInfo {
  public ThrusterInfo() {
  }

  public ParticleSystem PS;
  public Light Light;
  public ParticleSystem.MinMaxGradient OrigColor;
}
