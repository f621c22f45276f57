/*
 * Data objects for the properties an entity owns (phone numbers, email and post addresses, photos,
 * business cards) and for client configs. The Long types pair an object with more data: a picture
 * with the ChangeType that says what to do with it, or an email address with its owning entity.
 * Equality compares Id and each data field while hash codes use Id alone, so equal objects always
 * hash alike.
 */
namespace PELDEBEX.ServerCluster.Object {
	using System;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Linq;
	using PELDEBEX.ServerCluster.Common;

	public class BusinessCard {
		public Guid Id { get; set; }
	}

	public class BusinessCardLong {
		public BusinessCard BusinessCard { get; set; }
		public ChangeType PictureChangeType { get; set; }
		public Byte[] PictureStream { get; set; }
	}

	public class EmailAddress {
		public Guid Id { get; set; }
		public String Value { get; set; }
		public Int32 EmailType { get; set; }
		public Boolean Default { get; set; }

		public override Boolean Equals(Object obj) {
			EmailAddress other = obj as EmailAddress;
			return other != null && other.Id == Id && other.Value == Value && other.EmailType == EmailType && other.Default == Default;
		}

		/// <summary>
		/// Hashes Id only, so two addresses with one Id but other values share a hash and Equals
		/// tells them apart.
		/// </summary>
		public override Int32 GetHashCode() {
			return Id.GetHashCode();
		}
	}

	public class EmailAddressLong {
		public EmailAddressLong(EmailAddress emailAddress, Entity entity) {
			EmailAddress = emailAddress;
			Entity = entity;
		}

		public EmailAddress EmailAddress { get; }
		public Entity Entity { get; }
	}

	public class PhoneNumber {
		public Guid Id { get; set; }
		public String AreaCode { get; set; }
		public String LocalNumber { get; set; }
		public String Extension { get; set; }
		public Boolean Default { get; set; }
		public Boolean Extra { get; set; }

		public override Boolean Equals(Object obj) {
			PhoneNumber other = obj as PhoneNumber;
			return other != null && other.Id == Id && other.AreaCode == AreaCode && other.LocalNumber == LocalNumber
				&& other.Extension == Extension && other.Default == Default && other.Extra == Extra;
		}

		public override Int32 GetHashCode() {
			return Id.GetHashCode();
		}
	}

	public class Photo {
		public Guid Id { get; set; }
	}

	public class PhotoLong {
		public Photo Photo { get; set; }
		public ChangeType PictureChangeType { get; set; }
		public Byte[] PictureStream { get; set; }
	}

	public class PostAddress {
		public Guid Id { get; set; }
		public String Street { get; set; }
		public String ZipCode { get; set; }
		public String City { get; set; }
		public String Country { get; set; }
		/// <summary>
		/// EntityDao reads and writes this property in the column named Default, not IsDefault.
		/// </summary>
		[Column("Default")]
		public Boolean IsDefault { get; set; }
		public String FullAddress { get; set; }

		/// <summary>
		/// The address parts that are not blank, joined in one line.
		/// </summary>
		public override String ToString() {
			// Blank parts are dropped twice, in the zip-and-city pair and in the outer list;
			// Street "Main 1", ZipCode "", City "Town" and Country null give "Main 1, Town".
			return String.Join(", ", new[] { Street, String.Join(" ", new[] { ZipCode, City }.Where(s => !String.IsNullOrWhiteSpace(s))), Country }
				.Where(s => !String.IsNullOrWhiteSpace(s)));
		}

		public override Boolean Equals(Object obj) {
			PostAddress other = obj as PostAddress;
			// FullAddress is left out, so addresses that differ only there are equal.
			return other != null && other.Id == Id && other.Street == Street && other.ZipCode == ZipCode
				&& other.City == City && other.Country == Country && other.IsDefault == IsDefault;
		}

		public override Int32 GetHashCode() {
			return Id.GetHashCode();
		}
	}

	public class ClientConfig {
		public Guid Id { get; set; }
		public ClientConfigType ConfigType { get; set; }
		public String ConfigXml { get; set; }
	}
}
