using Microsoft.Extensions.DependencyInjection;
using System;

namespace BRIRILIO.Protocol.Interface;

/// <summary>
/// A connected controller: its name and image for the device list, and the services that build its
/// pages.
/// </summary>
public interface IDeviceConnection
{
    event EventHandler Closed;

    string DeviceName { get; }

    string ImagePath { get; }

    void AddService(IServiceCollection descriptors, out Type defaultPageType);
}
