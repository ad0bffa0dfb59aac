using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
	public interface ILogicManager<out TContainer> : IContainerElement<TContainer>
	{
		/// <summary>
		/// Called once by the container when its scene starts.
		/// </summary>
		void InitializeElement();
	}

	public abstract class LogicManager<TContainer> : IContainerElement<TContainer>
	{
		protected LogicManager(TContainer p_container) => Container = p_container;

		public TContainer Container { get; }
	}
}
