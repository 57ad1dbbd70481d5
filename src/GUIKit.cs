/*
 * Class with no fields and only an empty parameterless constructor.
 */
using UnityEngine;

public class GUIKit
{
    public GUIKit()
	{
	}
}
