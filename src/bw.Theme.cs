/*
 * Builds the ControlTheme for PortControl, whose only setter is a Template whose content comes
 * from Build_2 through a deferred factory, so each applied template gets its own parts. The cf
 * class holds one shared instance, made in its static constructor, that lists the XML namespaces
 * the template's type names resolve against. XmlNamespaces builds its table on first read and
 * reuses it afterwards.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using NodeGraph.Editor.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class bw
    {
        /// <summary>
        /// AddThemes calls this with its context, so the theme is built with that dictionary as
        /// root.
        /// </summary>
        internal static object BuildPortControlTheme(IServiceProvider serviceProvider) => XamlClosure_7.Build_1(serviceProvider);

        private partial class XamlClosure_7
        {
            /// <summary>
            /// Builds the control theme for PortControl, whose template content is built through
            /// Build_2 each time the template is applied.
            /// </summary>
            public static unsafe object Build_1(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(PortControl) };
                // The factory keeps the provider passed in and hands it to Build_2 when the
                // template is applied.
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_2, serviceProvider)
                }));
                return theme;
            }

            /// <summary>
            /// Wraps a provider the same way AddThemes does, with cf.Singleton as the only static
            /// provider.
            /// </summary>
            private static XamlIlContext.Context<ResourceDictionary> CreateContext(IServiceProvider serviceProvider) =>
                new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { cf.Singleton });
        }

        internal partial class cf
        {
            static cf()
            {
                Singleton = new cf();
            }

            /// <summary>
            /// The namespaces of the types that the PortControl template names.
            /// </summary>
            public IReadOnlyDictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces =>
                _xmlNamespaces ??= new Dictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>>
                {
                    [""] = new[]
                    {
                        CreateNamespaceInfo("Avalonia.Controls", "Avalonia.Controls"),
                        CreateNamespaceInfo("Avalonia.Controls.Shapes", "Avalonia.Controls")
                    },
                    ["controls"] = new[] { CreateNamespaceInfo("NodeGraph.Editor.Controls", "NodeGraph.Editor") }
                };
        }
    }
}
