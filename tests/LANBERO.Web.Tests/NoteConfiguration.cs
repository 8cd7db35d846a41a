/*
 * Maps Note to the Notes table when this assembly's configurations are applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace LANBERO.Web.Tests;

public class NoteConfiguration : IEntityTypeConfiguration<Note>
{
	public void Configure(EntityTypeBuilder<Note> builder) => builder.ToTable("Notes");
}
