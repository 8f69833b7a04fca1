/*
 * A serializable pair of a name and a time, defaulting to "default" and zero.
 */
using System;

[Serializable]
public class FollowZoomTime
{
  public string name;
  public float time;

  private FollowZoomTime()
  {
    this.name = "default";
    this.time = 0.0f;
  }
}
