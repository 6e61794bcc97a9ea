/*
 * Sums the sizes of a set of files on a background task and stores the total, through reflection,
 * in a long property of a target object. Dispose cancels the token shared by every Update.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Controller;

namespace ch.renrinix.mountainduck.windows.ViewModels.Info
{
    public class SizeReader<T> : IDisposable
    {
        private readonly InfoController controller;
        private readonly T target;
        private readonly PropertyInfo property;
        private CancellationTokenSource cancel = new CancellationTokenSource();

        public SizeReader(InfoController controller, T target, Expression<Func<T, long>> property)
        {
            this.controller = controller;
            this.target = target;
            // The expression must be a direct property access such as x => x.Size; any other shape
            // makes these casts throw here.
            this.property = (PropertyInfo)((MemberExpression)property.Body).Member;
        }

        public void Update(IEnumerable<Path> files)
        {
            // Taken from the shared source, so after Dispose a new Update gets an
            // already-cancelled token and never runs.
            var token = cancel.Token;
            Task.Run(() =>
            {
                long total = 0;
                foreach (var file in files)
                {
                    token.ThrowIfCancellationRequested();
                    // Negative sizes count as zero: sizes 100, -1 and 50 give 150.
                    total += Math.Max(0, file.attributes().getSize());
                }
                // Runs on the pool thread; a cancellation during the loop throws first, so the
                // property is left unchanged.
                property.SetValue(target, total);
            }, token);
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
