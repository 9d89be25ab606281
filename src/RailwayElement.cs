/*
 * Road segment that keeps all of the base segment's behaviour, with obstacles, decoration and
 * colouring unchanged.
 */
using UnityEngine;

namespace doodleRace
{
	public class RailwayElement : RoadElement
	{
		//===============================================================================
		// public
		//===============================================================================
		
		public RailwayElement() { }
	}
}
