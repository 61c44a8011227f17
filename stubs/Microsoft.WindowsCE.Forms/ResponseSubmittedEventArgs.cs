// Stands in for the device's Microsoft.WindowsCE.Forms: a notification's response.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class ResponseSubmittedEventArgs : EventArgs
    {
        private readonly string response;

        public ResponseSubmittedEventArgs(string response)
        {
            this.response = response;
        }

        /// <summary>
        /// The name of the button that was pressed.
        /// </summary>
        public string Response
        {
            get
            {
                return this.response;
            }
        }
    }
}
