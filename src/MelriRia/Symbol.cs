using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One symbol on a reel; it shows its first sprite as its name.
	/// </summary>
	public class Symbol : MonoBehaviour
	{
		public int symbolIndex;

		public void setSymbol(int symbolIndex, List<string> spriteNames, HeightConfiguration heightConfiguration)
		{
			this.symbolIndex = symbolIndex;
			gameObject.name = spriteNames[0];
		}
	}
}
