/*
 * A serializable set of settings for one car: two wheel positions, a wheel scale, a colour and an
 * overall car scale that defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class CarParams
{
		public Vector2 wheel_l;
		public Vector2 wheel_r;
		public float wheel_sc;
		public Color32 color;

		public float carSc = 1;

		public CarParams (Vector2 wheelL, Vector2 wheelR, float wheelSC, Color32 c, float carScale)
		{
				wheel_l = wheelL;
				wheel_r = wheelR;
				wheel_sc = wheelSC;
				color = c;
				carSc = carScale;
		}
}
