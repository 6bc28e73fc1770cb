/*
 * Maps the Peripheral entity for EF Core: Id is the key, five value groups are required complex
 * properties, settings form an owned collection, and domain events stay unmapped.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Data.Configurations;

public class PeripheralConfiguration : IEntityTypeConfiguration<Peripheral>
{
    public void Configure(EntityTypeBuilder<Peripheral> builder)
    {
        builder.HasKey(peripheral => peripheral.Id);

        builder.ComplexProperty(peripheral => peripheral.ConnectionState)
            .IsRequired();

        builder.ComplexProperty(peripheral => peripheral.VersionInfo)
            .IsRequired();

        builder.ComplexProperty(peripheral => peripheral.UserConfiguration)
            .IsRequired();

        builder.ComplexProperty(peripheral => peripheral.PeripheralDescriptor)
            .IsRequired();

        builder.ComplexProperty(peripheral => peripheral.PeripheralSecurity)
            .IsRequired();

        // EF Core reads and writes the settings collection through its backing field, not through
        // the property.
        builder.Navigation(entity => entity.PeripheralSettings)
            .UsePropertyAccessMode(PropertyAccessMode.Field);

        builder.OwnsMany(
            peripheral => peripheral.PeripheralSettings,
            settingsBuilder =>
            {
                settingsBuilder.WithOwner()
                    .HasForeignKey("PeripheralId");

                settingsBuilder.Property<string>(setting => setting.VariableId)
                    .IsRequired();

                // The shadow PeripheralId plus VariableId form the key, so one peripheral holds at
                // most one setting per VariableId.
                settingsBuilder.HasKey("PeripheralId", "VariableId");
            });

        // Kept out of the model, so no column or table is mapped for the events.
        builder.Ignore(peripheral => peripheral.DomainEvents);
    }
}
