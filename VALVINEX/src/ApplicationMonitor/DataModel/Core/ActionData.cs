using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core
{
    /// <summary>
    /// Base of bodies whose set fields are tracked. Before TrackChanges is called, every field counts
    /// as set.
    /// </summary>
    public class ActionData
    {
        private HashSet<string> _changedProperties;

        public void TrackChanges(JObject json)
        {
            _changedProperties = new HashSet<string>(json.Properties().Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
        }

        public bool IsChanged(string propertyName)
        {
            return _changedProperties == null || _changedProperties.Contains(propertyName);
        }
    }

    public static class ActionDataExtensions
    {
        /// <summary>
        /// True if the body set any property the expression reads, e.g. t => t.IsRequired || t.IsHidden.
        /// </summary>
        public static bool IsChanged<T>(this T data, Expression<Func<T, object>> members) where T : ActionData
        {
            var collector = new MemberCollector();
            collector.Visit(members.Body);
            return collector.Names.Any(data.IsChanged);
        }

        private class MemberCollector : ExpressionVisitor
        {
            public List<string> Names { get; } = new List<string>();

            protected override Expression VisitMember(MemberExpression node)
            {
                if (node.Expression is ParameterExpression)
                    Names.Add(node.Member.Name);
                return base.VisitMember(node);
            }
        }
    }
}
