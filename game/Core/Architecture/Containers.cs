/*
 * Containers hand out their elements by type, returning null when nothing matches unless the
 * caller asks for an exception, which ContainerLookup raises. ProjectContainer holds the databases
 * and a player that can be assigned after creation. ObjectContainer ties a GameObject to its scene
 * and keeps the elements added to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
	public interface IContainer<TElement>
	{
		/// <summary>
		/// Null when absent, unless p_throwError asks for an exception.
		/// </summary>
		T GetElement<T>(bool p_throwError) where T : class;
	}

	public interface IContainerElement<out TContainer>
	{
		TContainer Container { get; }
	}

	public interface ISearchFilterable
	{
		bool IsMatch(string p_searchString);
	}

	public interface IProjectContainer
	{
		ProjectDatabases Databases { get; }
		IObjectContainer Player { get; }
	}

	public interface ISceneContainer : IContainer<IContainerElement<ISceneContainer>>
	{
		IProjectContainer Project { get; }
	}

	public interface IObjectContainer : IContainer<IContainerElement<IObjectContainer>>
	{
		ISceneContainer Scene { get; }
		GameObject GameObject { get; }
	}

	internal static class ContainerLookup
	{
		/// <summary>
		/// Returns the found element; if it is null, throws KeyNotFoundException naming the type
		/// when p_throwError is true, else returns null.
		/// </summary>
		public static T OrThrow<T>(this T p_found, bool p_throwError) where T : class =>
			p_found ?? (p_throwError ? throw new KeyNotFoundException($"No element of type {typeof(T).Name} in the container.") : null);
	}

	public class ProjectContainer : IProjectContainer
	{
		public ProjectContainer(ProjectDatabases p_databases) => Databases = p_databases;

		public ProjectDatabases Databases { get; }
		/// <summary>
		/// Settable so a player can be created after the scene starts and assigned then.
		/// </summary>
		public IObjectContainer Player { get; set; }
	}

	/// <summary>
	/// An object of the scene (the player, a character) with the elements that belong to it.
	/// </summary>
	public class ObjectContainer : IObjectContainer
	{
		/// <summary>
		/// Kept in insertion order with duplicates allowed; GetElement returns the earliest added
		/// element of the requested type.
		/// </summary>
		private readonly List<IContainerElement<IObjectContainer>> _elements = new();

		public ObjectContainer(ISceneContainer p_scene, GameObject p_gameObject)
		{
			Scene = p_scene;
			GameObject = p_gameObject;
		}

		public ISceneContainer Scene { get; }
		public GameObject GameObject { get; }

		public void AddElement(IContainerElement<IObjectContainer> p_element) => _elements.Add(p_element);

		public T GetElement<T>(bool p_throwError) where T : class => _elements.OfType<T>().FirstOrDefault().OrThrow(p_throwError);
	}
}
