// Stand-in for SyteLio.ServerAccess.ServerAccess, the maker's connection to its server: here the
// services of one store file (see Store.cs).
using System;

namespace SyteLio.ServerAccess
{
    /// <summary>A logged-in connection; hands out the services, all working on the same store.</summary>
    public class ServerAccess
    {
        private readonly Store store_;
        private AuthorServiceCache authorService_;
        private ServiceCatalogServiceCache serviceCatalog_;
        private UserManagerServiceCache userManager_;
        private WSVocabularyImplService vocabularyService_;
        private DocumentModelRepositoryServiceCache documentModelRepository_;

        internal ServerAccess(Store store)
        {
            store_ = store;
            authorService_ = new AuthorServiceCache(store);
            serviceCatalog_ = new ServiceCatalogServiceCache(store);
            userManager_ = new UserManagerServiceCache(store);
            vocabularyService_ = new WSVocabularyImplService(store);
            documentModelRepository_ = new DocumentModelRepositoryServiceCache(store);
        }

        /// <summary>The store's internalVersion attribute is the server's internal version.</summary>
        public bool isInternalVersionAtLeast(int version)
        {
            return store_.InternalVersion(store_.Read()) >= version;
        }

        public AuthorServiceCache getAuthorService() { return authorService_; }
        public ServiceCatalogServiceCache getServiceCatalog() { return serviceCatalog_; }
        public UserManagerServiceCache getUserManagerImplService() { return userManager_; }
        public WSVocabularyImplService getVocabularyService() { return vocabularyService_; }
        public DocumentModelRepositoryServiceCache getDocumentModelRepository() { return documentModelRepository_; }
    }
}
