/*
 * Supplies the service provider that compiled markup hands to markup extensions and template
 * builders, and the property accessors that its compiled bindings use. A context answers a
 * name-scope request with the scope taken from its parent provider. It answers any interface it
 * implements with itself, then tries the first matching static provider, and otherwise defers to
 * the parent provider. Parents pushed while building stack on top of the parent provider's own
 * parents, so lookups walk from the innermost object outward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using NodeGraph.Editor.Models;

namespace CompiledAvaloniaXaml
{
    internal static class XamlIlContext
    {
        /// <summary>
        /// The service provider that the compiled markup hands to markup extensions.
        /// </summary>
        public class Context<TTarget> : IServiceProvider, IProvideValueTarget, IAvaloniaXamlIlParentStackProvider, IRootObjectProvider
        {
            private readonly IServiceProvider _parentServices;
            private readonly object[] _staticProviders;
            // The pushed parents, outermost first.
            private readonly List<object> _parents = new List<object>();

            /// <summary>
            /// The parent provider must not be null, because the constructor queries it at once.
            /// </summary>
            public Context(IServiceProvider parentServices, object[] staticProviders)
            {
                _parentServices = parentServices;
                _staticProviders = staticProviders;
                // A template's parts are registered in the template's name scope.
                AvaloniaNameScope = (INameScope)parentServices.GetService(typeof(INameScope));
                // An object initializer runs after this, so a RootObject set there, as AddThemes
                // does, replaces the one taken from the parent.
                if (parentServices.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider root)
                    RootObject = (TTarget)root.RootObject;
            }

            public TTarget RootObject { get; set; }

            public object IntermediateRoot { get; set; }

            public INameScope AvaloniaNameScope { get; }

            public object ProvideTargetProperty { get; set; }

            object IRootObjectProvider.RootObject => RootObject;

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot;

            /// <summary>
            /// This is the innermost pushed parent; with none pushed, it throws.
            /// </summary>
            object IProvideValueTarget.TargetObject => _parents[^1];

            object IProvideValueTarget.TargetProperty => ProvideTargetProperty;

            // The pushed parents, innermost first, then those of the provider it was made from.
            public IEnumerable<object> Parents =>
                Enumerable.Reverse(_parents).Concat(
                    (_parentServices.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlParentStackProvider)?.Parents
                    ?? Enumerable.Empty<object>());

            public void PushParent(object parent) => _parents.Add(parent);

            /// <summary>
            /// Each call must match an earlier PushParent; on an empty stack it throws.
            /// </summary>
            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(INameScope))
                    return AvaloniaNameScope;
                // This covers IServiceProvider, IProvideValueTarget, IRootObjectProvider and the
                // parent stack provider, since the context implements them all.
                if (serviceType.IsInstanceOfType(this))
                    return this;
                // Static providers are tried in array order, and the first match wins.
                foreach (object provider in _staticProviders)
                {
                    if (serviceType.IsInstanceOfType(provider))
                        return provider;
                }
                return _parentServices.GetService(serviceType);
            }
        }
    }

    // The members that the templates' bindings read and that their resources are provided for.
    internal static class XamlIlHelpers
    {
        /// <summary>
        /// A null setter makes the Type, Name and Value accessors read-only; only the Converter
        /// accessor below can write.
        /// </summary>
        public static IPropertyInfo sp() => new ClrPropertyInfo(nameof(PortModel.Type), o => ((PortModel)o).Type, null, typeof(Type));

        public static IPropertyInfo sr() => new ClrPropertyInfo(nameof(PortModel.Name), o => ((PortModel)o).Name, null, typeof(string));

        public static IPropertyInfo su() => new ClrPropertyInfo(nameof(PortModel.Value), o => ((PortModel)o).Value, null, typeof(object));

        public static IPropertyInfo rh() =>
            new ClrPropertyInfo(nameof(BindingBase.Converter), o => ((BindingBase)o).Converter, (o, v) => ((BindingBase)o).Converter = (IValueConverter)v, typeof(IValueConverter));
    }
}
