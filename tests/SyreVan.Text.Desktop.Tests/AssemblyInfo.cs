// PhraseRepository.RequiredDatabaseVersion is process-wide and the migration tests change it, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
