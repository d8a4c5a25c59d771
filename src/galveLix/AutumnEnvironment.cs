/*
 * Environment subtype that adds nothing to the shared Environment behaviour.
 */
using UnityEngine;
using System;

namespace galveLix
{
	public class AutumnEnvironment : Environment
	{
	}
}
