/*
 * Serializable shape for JSON ad callback payloads, holding only the placement name.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsitData
{
    public string adSite;
}
