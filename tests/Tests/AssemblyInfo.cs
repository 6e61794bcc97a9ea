// The tests share the program's global preferences and mount registry, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
