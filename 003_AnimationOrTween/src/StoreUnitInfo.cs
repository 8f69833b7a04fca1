/*
 * Holds one store unit's XML-bound text fields. Each field starts empty, so an element missing
 * from the XML leaves an empty string rather than null.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;

public class StoreUnitInfo
{
  [XmlElement("Type")]
  public string Type = string.Empty;

  [XmlElement("Name")]
  public string Name = string.Empty;

  [XmlElement("Card")]
  public string Card = string.Empty;

  [XmlElement("Description")]
  public string Description = string.Empty;

  /// <summary>Icon of the unit as "atlas:sprite".</summary>
  [XmlElement("Icon")]
  public string AtlasList = string.Empty;
}
