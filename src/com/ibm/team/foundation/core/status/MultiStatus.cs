/*
 * Collects child Status objects under one message and keeps its own severity at the highest
 * severity of any child added, starting from OK. Add rejects null children. Children returns a
 * fresh array, so changing it leaves the internal list alone. ToString prints this status and then
 * each child on its own line.
 */
using System.Collections.Generic;
using System.Text;

namespace com.ibm.team.foundation.core.status
{
    public class MultiStatus : Status
    {
        private readonly List<Status> children;

        public MultiStatus(string message) : base(Severity.OK, message, null)
        {
            this.children = new List<Status>();
        }        

        public void Add(Status status)
        {
            if (status == null)
                throw new System.ArgumentException();

            children.Add(status);
            // Compares the enum's underlying values, so the aggregate severity can only rise; a
            // milder child leaves it as it is.
            if (status.Severity > Severity)
                Severity = status.Severity;
        }

        public Status[] Children 
        {
            get
            {
                return children.ToArray();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.Append(", inner stati:\n"); //$NON-NLS-1$
            foreach (Status status in children)
            {
                sb.Append(status).Append("\n"); //$NON-NLS-1$
            }

            return sb.ToString();
        }
    }
}
