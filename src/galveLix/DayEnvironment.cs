/*
 * Plain Environment subtype with no members of its own.
 */
using UnityEngine;
using System;

namespace galveLix
{
	public class DayEnvironment : Environment
	{
	}
}
