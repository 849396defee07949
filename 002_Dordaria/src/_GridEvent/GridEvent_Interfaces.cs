using Dordaria.Core;

namespace Dordaria._GridEvent
{
    /// <summary>Told before and after each event it registered for.</summary>
    public interface IGridEventListener
    {
        void BeforeEvent(GridEvent e);
        void AfterEvent(GridEvent e);
    }

    /// <summary>Whatever an event can name as its origin.</summary>
    public interface IGridEventSource
    {
        string SourceName { get; }
    }

    public interface IDamageSource : IGridEventSource { }
    public interface IHealSource : IGridEventSource { }
    public interface IAbilitySource : IGridEventSource { }
    public interface IPieceSource { }

    /// <summary>The phase of an event a listener is called in.</summary>
    public enum TriggerType { Before, After }

    /// <summary>Kinds of damage, in the order of their bit numbers 0-7.</summary>
    public enum DamageType { physic, magic, none, fire, ice, Lightning, holy, dark }
}
