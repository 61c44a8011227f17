// Stands in for the GoogleCode.FacebookCSharp library: a failure to reach the service.
using System;

namespace GoogleCode.FacebookCSharp
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(string explanation, Exception details)
        {
            this.Explanation = explanation;
            this.Details = details;
        }

        public string Explanation { get; private set; }

        public Exception Details { get; private set; }
    }
}
