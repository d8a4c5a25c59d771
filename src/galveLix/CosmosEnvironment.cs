/*
 * Environment subtype that only inherits the base Environment behaviour.
 */
using UnityEngine;
using System;

namespace galveLix
{
	public class CosmosEnvironment : Environment
	{
	}
}
