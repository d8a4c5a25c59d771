/*
 * Environment subtype with no members beyond the base class.
 */
using UnityEngine;
using System;

namespace galveLix
{
	public class OceanEnvironment : Environment
	{
	}
}
