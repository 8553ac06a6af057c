/*
 * One asset's record: its type name, owning package name and a slot for the loaded asset.
 */
using System;

namespace Galletor.Hunter.Framework.Resource
{
	public class Resource
	{
		public UnityEngine.Object Asset;

		public string Type { get; set; }

		/// <summary>
		/// 包名
		/// </summary>
		public string PackageName { get; set; }
	}
}
