/*
 * Environment subtype that relies on the base Environment entirely.
 */
using UnityEngine;
using System;

namespace galveLix
{
	public class NightEnvironment : Environment
	{	
	}
}
