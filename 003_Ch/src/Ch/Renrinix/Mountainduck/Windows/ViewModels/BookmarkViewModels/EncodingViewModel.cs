/*
 * Lets the UI choose a character encoding for a bookmark, reading and writing it directly on the
 * host bridge and taking the choices from the encodings provider. Available follows whether the
 * bridge's current protocol allows the encoding to be configured, and it updates when the protocol
 * changes.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class EncodingViewModel : ReactiveObject
    {
        private readonly BackedHostBridge bridge;

        public EncodingViewModel(BackedHostBridge bridge, EncodingsProvider encodings)
        {
            Encodings = encodings.Encodings;

            this.bridge = bridge;
            bridge.WhenAnyValue(v => v.Protocol).Select(v => v.isEncodingConfigurable())
                .ToPropertyEx(this, v => v.Available);
            // The helper returned here is not kept, and the getter reads the bridge directly. This
            // binding raises Encoding change notifications when the bridge's value changes.
            bridge.WhenAnyValue(v => v.Encoding).ToProperty(this, v => v.Encoding);
        }

        [ObservableAsProperty]
        public bool Available { get; }

        public string Encoding
        {
            get { return bridge.Encoding; }
            set { bridge.Encoding = value; }
        }

        public IReadOnlyCollection<string> Encodings { get; }
    }
}
