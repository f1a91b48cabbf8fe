/*
 * Declares a platform service that shows a notification built from title, message and document
 * fields.
 */
using System;

namespace ElriVia
{
    public interface INotification
    {
        void CreateNotification(string title, string message, string documentid, string titlen, string summary, string logout, String typeid, String document_datepublish);
    }
}
