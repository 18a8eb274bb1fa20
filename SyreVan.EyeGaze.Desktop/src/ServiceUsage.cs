namespace SyreVan.Services
{
    public enum ServiceLifetime
    {
        Singleton,
        Transient,
    }

    /// <summary>Marks a class as the implementation of a service, with how long one instance serves.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ServiceUsageAttribute : Attribute
    {
        public ServiceUsageAttribute(Type serviceType, ServiceLifetime lifetime)
        {
            ServiceType = serviceType;
            Lifetime = lifetime;
        }

        public Type ServiceType { get; }

        public ServiceLifetime Lifetime { get; }
    }
}

namespace SyreVan.EyeGaze.Desktop
{
    /// <summary>The service of a camera brand (see <see cref="Device.EyeGazeCameraServiceBase"/>).</summary>
    public interface IEyeGazeCameraService
    {
    }

    /// <summary>The calibration service of a camera brand (see <see cref="Calibration.ICalibratable"/>).</summary>
    public interface IEyeGazeCalibrator
    {
    }
}

