// Stand-in for the Solribex platform: replaces the container builders (Solribex.Framework.Infraestrutura.DependencyInversion);
// they hand their registrations on to Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Infraestrutura.Dependency.Services;
using Solribex.Infraestrutura.Dependency;

namespace Solribex.Framework.Infraestrutura.DependencyInversion;

public abstract class ContainerBuilder
{
    /// <summary>Adds this builder's registrations to <paramref name="services"/>.</summary>
    public abstract void Registrar(IServiceCollection services);

    protected static ContainerRegistration CreateTransient<T>()
        where T : class
        => new(ServiceDescriptor.Transient(typeof(T), typeof(T)));

    protected static ContainerRegistration CreateSingleton<T>()
        where T : class
        => new(ServiceDescriptor.Singleton(typeof(T), typeof(T)));
}

/// <summary>A fixed set of registrations, or of other builders.</summary>
public class ImmutableContainerBuilder : ContainerBuilder
{
    private readonly ContainerRegistration[] registrations = [];
    private readonly ContainerBuilder[] builders = [];

    public ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations)
    {
        this.registrations = [.. registrations];
    }

    public ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders)
    {
        this.builders = [.. builders];
    }

    /// <summary>Also adds the presentation's open generics (Factory, PresenterBase), once.</summary>
    public override void Registrar(IServiceCollection services)
    {
        ServicosApresentacao.Registrar(services);
        foreach (var builder in builders)
        {
            builder.Registrar(services);
        }
        foreach (var registration in registrations)
        {
            services.Add(registration.Descritor);
        }
    }
}
