/*
 * Keeps a bindable list of documents and refreshes it from DocumentModel.DocumentGet while a
 * loading indicator is shown.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using Connect.Driver.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.ViewModel
{
    public class DocumentListViewModel
    {
        public ObservableRangeCollection<DocumentModel> DocumentList { get; set; }

        public DocumentListViewModel()
        {
            DocumentList = new ObservableRangeCollection<DocumentModel>();
        }

        public async Task DocumentGet()
        {
            UserDialogs.Instance.ShowLoading("Loading");

            var templist = await DocumentModel.DocumentGet();
            // Clearing and then adding keeps the same collection instance, so bindings to
            // DocumentList see the new contents without being rebound.
            DocumentList.Clear();
            DocumentList.AddRange(templist);

            UserDialogs.Instance.HideLoading();
        }
    }
}
