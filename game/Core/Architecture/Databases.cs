/*
 * Database assets keep their elements in an array and find one by its UintID; ProjectDatabases
 * gathers several databases, finding a database by type or an element by ID across all of them.
 * FindElement is the non-throwing lookup the project-wide search uses.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
	/// <summary>
	/// An asset of the project's databases, found by its ID.
	/// </summary>
	public abstract class DatabaseElementSO : SerializedScriptableObject
	{
		[SerializeField] private UintID _elementId;

		public UintID ElementID => _elementId;

		public virtual string ElementName => name;
	}

	public abstract class DatabaseSO : SerializedScriptableObject
	{
		public abstract DatabaseElementSO FindElement(UintID p_id);
	}

	public abstract class DatabaseSO<T> : DatabaseSO where T : DatabaseElementSO
	{
		public abstract T[] Elements { get; set; }

		public T GetElementByID(UintID p_id, bool p_throwError)
		{
			// Null slots are skipped; if two elements share an ID, the first in the array wins.
			T element = Elements.FirstOrDefault(x => x != null && x.ElementID == p_id);
			if (element == null && p_throwError)
				throw new KeyNotFoundException($"No element with ID {p_id.ToHex()} in {name}.");
			return element;
		}

		/// <summary>
		/// Never throws: returns null when no element has the ID.
		/// </summary>
		public override DatabaseElementSO FindElement(UintID p_id) => GetElementByID(p_id, false);
	}

	/// <summary>
	/// The project's databases: found by type, and their elements by ID across all of them.
	/// </summary>
	public class ProjectDatabases : IContainer<DatabaseSO>
	{
		private readonly DatabaseSO[] _databases;

		public ProjectDatabases(params DatabaseSO[] p_databases) => _databases = p_databases;

		public T GetElement<T>(bool p_throwError) where T : class => _databases.OfType<T>().FirstOrDefault().OrThrow(p_throwError);

		/// <summary>
		/// Asks each database in order and returns the first match of type TElement, or null if
		/// none matches.
		/// </summary>
		public TElement GetDatabaseElement<TElement>(UintID p_id) where TElement : DatabaseElementSO =>
			_databases.Select(x => x.FindElement(p_id)).OfType<TElement>().FirstOrDefault();
	}
}
