-- Sample nutrient database for FoodListGenerator, in the layout that DatabaseLoader queries
-- (ids are text holding integers; values are doubles). Build it with:
--   sqlite3 USDA_April2011-v2b/NutData/NutrientTables/Sr23/Sr23.mdb < Sr23.sql
CREATE TABLE Food (FoodID TEXT PRIMARY KEY, Descrip TEXT NOT NULL);
INSERT INTO Food VALUES ('1001', 'Butter, salted');
INSERT INTO Food VALUES ('1009', 'Cheese, cheddar');
INSERT INTO Food VALUES ('9003', 'Apples, raw, with skin');
INSERT INTO Food VALUES ('11090', 'Broccoli, raw');

CREATE TABLE Nutrient (NutrientID TEXT PRIMARY KEY, Nutrient TEXT NOT NULL, Description TEXT NOT NULL, Unit TEXT);
INSERT INTO Nutrient VALUES ('203', 'PROCNT', 'Protein', 'g');
INSERT INTO Nutrient VALUES ('204', 'FAT', 'Total lipid (fat)', 'g');
INSERT INTO Nutrient VALUES ('208', 'ENERC_KCAL', 'Energy', 'kcal');

CREATE TABLE FD_Nutrient (FoodID TEXT, NutrientID TEXT, Value DOUBLE, PRIMARY KEY (FoodID, NutrientID));
INSERT INTO FD_Nutrient VALUES ('1001', '208', 717);
INSERT INTO FD_Nutrient VALUES ('1001', '204', 81.11);
INSERT INTO FD_Nutrient VALUES ('1009', '208', 403);
INSERT INTO FD_Nutrient VALUES ('1009', '203', 24.9);
INSERT INTO FD_Nutrient VALUES ('9003', '208', 52);

CREATE TABLE FD_GROUP (FdGrp_Cd TEXT PRIMARY KEY, FdGrp_Desc TEXT NOT NULL);
INSERT INTO FD_GROUP VALUES ('1001', 'Butter, salted');
INSERT INTO FD_GROUP VALUES ('1009', 'Cheese, cheddar');
INSERT INTO FD_GROUP VALUES ('9003', 'Apples, raw, with skin');
INSERT INTO FD_GROUP VALUES ('11090', 'Broccoli, raw');

CREATE TABLE LANGUAL (Factor TEXT PRIMARY KEY, Descrip TEXT NOT NULL, LangDescDescription TEXT);
INSERT INTO LANGUAL VALUES ('A0107', 'Butter', 'Dairy fat product');
INSERT INTO LANGUAL VALUES ('A0109', 'Cheese', 'Dairy product');
INSERT INTO LANGUAL VALUES ('A0143', 'Fruit', 'Plant product');
INSERT INTO LANGUAL VALUES ('A0144', 'Vegetable', 'Plant product');
INSERT INTO LANGUAL VALUES ('Z0112', 'Food Sources of Nutrients', 'Source list');

CREATE TABLE LANGDESC (FdGrp_Cd TEXT, Factor TEXT);
INSERT INTO LANGDESC VALUES ('1001', 'A0107');
INSERT INTO LANGDESC VALUES ('1009', 'A0109');
INSERT INTO LANGDESC VALUES ('9003', 'A0143');
INSERT INTO LANGDESC VALUES ('9003', 'Z0112');
INSERT INTO LANGDESC VALUES ('11090', 'A0144');

CREATE TABLE FOOD_LME (FdGrp_Cd TEXT, Foodmoiintake DOUBLE, Vegetableintake DOUBLE, Fruitintake DOUBLE,
  Oilandanimalfatintake DOUBLE, Grainintake DOUBLE, Meatanddriedbeanintake DOUBLE, Waterequivalents DOUBLE,
  Waterintake DOUBLE);
INSERT INTO FOOD_LME VALUES ('1001', 0.16, 0, 0, 1, 0, 0, 0.16, 0);
INSERT INTO FOOD_LME VALUES ('9003', 0.86, 0, 1, 0, 0, 0, 0.86, 0);
INSERT INTO FOOD_LME VALUES ('11090', 0.89, 1, 0, 0, 0, 0, 0.89, 0);
