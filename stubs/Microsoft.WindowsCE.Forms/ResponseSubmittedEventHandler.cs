// Stands in for the device's Microsoft.WindowsCE.Forms: the handler of a notification's response.
namespace Microsoft.WindowsCE.Forms
{
    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);
}
