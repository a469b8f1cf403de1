// Stand-in for Dragablz's MoveItemRequest (not served by any registry here): moves Item next to Context.
namespace Dragablz
{
    public enum AddLocationHint
    {
        First,
        Last,
        Prior,
        After
    }

    public class MoveItemRequest
    {
        public MoveItemRequest(object item, object context, AddLocationHint addLocationHint)
        {
            Item = item;
            Context = context;
            AddLocationHint = addLocationHint;
        }

        public object Item { get; }

        public object Context { get; }

        public AddLocationHint AddLocationHint { get; }
    }
}
