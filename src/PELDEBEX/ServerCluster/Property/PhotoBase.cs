/*
 * Loads, adds, changes and detaches the photos attached to an entity. ReadAll wraps each stored
 * Photo in a PhotoLong marked Keep with no picture bytes, and Update acts on each PhotoLong by its
 * change type, so a list that is read and passed back unchanged writes nothing. Adds store the
 * photo row first and then link it to the entity, and removal only updates that link.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Property {
    /// <summary>
    /// Adds no members to EntityDao&lt;Photo&gt;; PhotoOps calls EntityDao&lt;Photo&gt; directly.
    /// </summary>
    public class PhotoBase : EntityDao<Photo> { }
     public class PhotoOps {
        public static IList<PhotoLong> ReadAll(Database.Access access, Entity entity) {
            Parameters parameters = new Parameters();
            string query = Queries.Photo.PhotosFromEntityQuery;

            parameters.Add(Queries.ParameterName.EntityType, entity.EntityType.ToString());
            parameters.Add(Queries.ParameterName.EntityId, entity.Id);

            IList<Photo> photos = EntityDao.LoadAll<Photo>(access, query, parameters, 120);
            List<PhotoLong> photoLongs = new List<PhotoLong>();

            for (int i = 0; i < photos.Count; i++) {
                PhotoLong item = new PhotoLong();
                item.Photo = photos[i];
                // Keep makes Update skip this element unless the caller sets another change type.
                item.PictureChangeType = ChangeType.Keep;
                // Picture bytes are not loaded here; callers get an empty array rather than null.
                item.PictureStream = new byte[0];

                photoLongs.Add(item);
            }

            return photoLongs;
        }

        public static Guid Insert(Database.Access access, Entity entity, PhotoLong photo) {
            // The row is inserted first because the relation below needs its new Id, which is also
            // written back onto the caller's Photo.
            photo.Photo.Id = EntityDao<Photo>.Insert(access, photo.Photo);

            PropertyRelationBase.Insert(
                access,
                entity.EntityType,
                entity.Id,
                PropertyType.Photo,
                photo.Photo.Id);

            return photo.Photo.Id;
        }

        public static void Insert(Database.Access access, Entity entity, IList<PhotoLong> photos) {
            foreach (PhotoLong photo in photos) {
                Insert(access, entity, photo);
            }
        }

        public static void Update(Database.Access access, Entity entity, IList<PhotoLong> photo) {
            foreach (PhotoLong element in photo) {
                // Keep, or any other change type, falls through every branch and writes nothing.
                if (element.PictureChangeType == ChangeType.Add) {
                    Insert(access, entity, element);
                }

                else if (element.PictureChangeType == ChangeType.Change) {
                    // Change rewrites only the Photo row; the entity link is left as it is.
                    EntityDao<Photo>.Update(access, element.Photo);
                }

                else if (element.PictureChangeType == ChangeType.Delete) {
                    Delete(access, entity, element.Photo.Id);
                }
            }
        }

        /// <summary>
        /// The photo row is not deleted; only the entity-photo relation is updated, with the flag
        /// set to true.
        /// </summary>
        public static void Delete(Database.Access access, Entity entity, Guid photoId) {
            PropertyRelationBase.Update(
                access,
                entity.EntityType,
                entity.Id,
                PropertyType.Photo,
                photoId,
                true);
        }

    }
}
