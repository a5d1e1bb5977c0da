using AutoMapper;

namespace GALREVAN.Framework.Common
{
    /// <summary>
    /// A null collection stays null, so that a patch's unsent list is told apart from an empty one.
    /// </summary>
    public static class AutoMapperUtils
    {
        public static IMapper GetMapper<TSource, TDestination>()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.AllowNullCollections = true;
                cfg.CreateMap<TSource, TDestination>();
            }).CreateMapper();
        }

        /// <summary>
        /// A mapper that leaves a destination member as it is where the source member is null.
        /// </summary>
        public static IMapper GetIgnoreNullMapper<TSource, TDestination>()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.AllowNullCollections = true;
                cfg.CreateMap<TSource, TDestination>()
                    .ForAllMembers(o => o.Condition((source, destination, member) => member != null));
            }).CreateMapper();
        }

        public static TDestination AutoMap<TSource, TDestination>(TSource source)
        {
            return GetMapper<TSource, TDestination>().Map<TDestination>(source);
        }

        public static List<TDestination> AutoMap<TSource, TDestination>(List<TSource> source)
        {
            return GetMapper<TSource, TDestination>().Map<List<TDestination>>(source);
        }
    }
}
