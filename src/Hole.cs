using UnityEngine.UI;

/// <summary>
/// The stencil mask that a HoleImage below it is cut out of.
/// </summary>
public class Hole : Mask
{
}
