/*
 * Serializable power and price pair, so arrays of it appear in the Unity Inspector.
 */
using System;

[Serializable]
public struct data {
	public int power;
	public int price;
}
