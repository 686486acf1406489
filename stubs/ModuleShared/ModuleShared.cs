// Stand-in for AMP's ModuleShared library: only the types and members that the plugin uses.
using System;
using System.Collections.Generic;

namespace ModuleShared
{
    public abstract class AMPPlugin
    {
        public abstract void Init(out WebMethodsBase APIMethods);
        public abstract IEnumerable<SettingStore> SettingStores { get; }
    }

    public abstract class WebMethodsBase { }
    public abstract class SettingStore { }
    public abstract class SettingSectionStore { }

    public interface IConfigSerializer
    {
        T Load<T>() where T : new();
    }

    public interface ILogger
    {
        void Debug(string message);
    }

    public interface IFeatureManager
    {
        void RegisterFeature<T>(T feature);
    }

    public class ActionResult
    {
        public bool Succeeded;
        public string Reason;
        public static ActionResult Success => new ActionResult { Succeeded = true };
        public static ActionResult FailureReason(string reason) => new ActionResult { Reason = reason };
    }

    public class AMPSession
    {
        public static AMPSession Current;
        public string Email;
    }

    public class ScheduleableTaskAttribute : Attribute
    {
        public ScheduleableTaskAttribute(string description) { }
    }

    public class WebSettingAttribute : Attribute
    {
        public string Help, DataType, PlaceHolder;
        public WebSettingAttribute(string name, string description = null) { }
    }

    public class InlineActionAttribute : Attribute
    {
        public string PluginName, Method, Title;
    }

    public class JSONMethodAttribute : Attribute { }
    public class StoreEncryptedAttribute : Attribute { }
}
