SELECT * FROM (
    SELECT
        P.ProductGroup AS KategoriAdi,
        P.ProductName + ISNULL('.' + C1.Name, '') + ISNULL('.' + C2.Name, '') + ISNULL('.' + O.Name, '') AS UrunAdi,
        ISNULL(P.Price, 0) + ISNULL(C1.Price, 0) + ISNULL(C2.Price, 0) + ISNULL(O.Price, 0) AS SatisFiyati,
        ISNULL(STUFF(ISNULL(', ' + C1.Name, '') + ISNULL(', ' + C2.Name, '') + ISNULL(', ' + O.Name, ''), 1, 2, ''), '') AS Aciklama,
        CAST(P.Id AS NVARCHAR(50)) AS SefimID,
        ISNULL(CAST(C1.Id AS NVARCHAR(50)), '0') AS Choice1ID,
        ISNULL(CAST(C2.Id AS NVARCHAR(50)), '0') AS Choice2ID,
        ISNULL(CAST(O.Id AS NVARCHAR(50)), '0') AS OptionID,
        CASE WHEN C1.Id IS NULL THEN '1' ELSE '0' END
            + CASE WHEN C2.Id IS NULL THEN '1' ELSE '0' END
            + CASE WHEN O.Id IS NULL THEN '1' ELSE '0' END AS Kosul
    FROM Product P
    JOIN (SELECT NULL AS Id, NULL AS ProductId, NULL AS Name, NULL AS Price
          UNION ALL SELECT Id, ProductId, Name, Price FROM Choice1) C1
        ON C1.Id IS NULL OR C1.ProductId = P.Id
    JOIN (SELECT NULL AS Id, NULL AS Choice1Id, NULL AS Name, NULL AS Price
          UNION ALL SELECT Id, Choice1Id, Name, Price FROM Choice2) C2
        ON C2.Id IS NULL OR C2.Choice1Id = C1.Id
    JOIN (SELECT NULL AS Id, NULL AS ProductId, NULL AS Name, NULL AS Price
          UNION ALL SELECT Id, ProductId, Name, Price FROM Options) O
        ON O.Id IS NULL OR O.ProductId = P.Id
) AS Urunler
