/*
 * An empty class with no members.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Time = UnityEngine.Time;

public class BatteryLevel
{}
