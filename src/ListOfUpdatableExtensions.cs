/*
 * Updates each item by index and re-reads Count every pass, so items appended during the loop are
 * also updated.
 */
using System.Collections.Generic;

namespace Parkza
{
	public static class ListOfUpdateableExtensions
	{
		public static void UpdateAll<T>(this List<T> list) where T : Updatable
		{
			for (var index = 0; index < list.Count; index++)
			{
				list[index].Update();
			}
		}
	}
}
