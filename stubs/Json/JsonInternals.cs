// Stands in for the Json.NET types that the package keeps internal or lacks, used by src/Newtonsoft.
using System;

namespace Newtonsoft.Json.Converters
{
    public interface IXmlNode
    {
    }
}

namespace Newtonsoft.Json.ObservableSupport
{
    public class AddingNewEventArgs : EventArgs
    {
    }

    public class NotifyCollectionChangedEventArgs : EventArgs
    {
    }

    public class PropertyChangingEventArgs : EventArgs
    {
    }
}
